/*
 * Checks the computer player's search by starting a single-player game at a given difficulty,
 * drawing chosen lines on the board, handing the ball to player 2 and starting the search
 * directly. StartGame goes through the menu. P, ComputerAt and ComputerPlays all work on
 * PlayManager.Instance's map, so they only make sense after StartGame has loaded a game. The tests
 * check that the computer takes a goal it can reach and avoids a losing move across several seeds.
 * They also check that Hard closes off a reply goal that Medium leaves open, and that turns played
 * by dragging stay one connected chain and clear the search's scratch state.
 */
using System.Linq;
using Xunit;

/// <summary>The computer's turns, on boards built in a single-player game to force a choice.</summary>
public class BackTrackerTests : Game
{
    static PlayManager PM
    {
        get { return PlayManager.Instance; }
    }

    static void StartGame(string difficulty)
    {
        Do("click Play", "click QuickGame");
        // The difficulty is matched by its enum name, so the argument must be spelled as a
        // GameDifficulty value such as "Hard".
        while (GameManager.Instance.gameDifficulty.ToString() != difficulty)
            Do("click DifficultyRight");
        Do("click PlaySP", "wait 1");
    }

    static Point P(int x, int y)
    {
        return PM.gameMap.getPoint(x, y);
    }

    /// <summary>Draws a line by player 1 and leaves the ball at its end, for the computer to move.</summary>
    static void ComputerAt(int fromX, int fromY, int x, int y)
    {
        // Player = 1 marks the line as player 1's. The ball then sits at its end with PlayerNum 2,
        // which hands the turn to the computer without any input.
        PM.gameMap.AddEdge(new Edge(P(fromX, fromY), P(x, y)) { Player = 1 });
        PM.currentLocation = P(x, y);
        PM.PlayerNum = 2;
    }

    static void ComputerPlays()
    {
        // The search is started by hand rather than waiting for the game to start it. The wait
        // gives its moves time to be played out.
        PM.GetComponent<BackTracker>().StartBackTrack();
        Do("wait 3");
    }

    [Theory]
    [InlineData("Medium")]
    [InlineData("Hard")]
    public void TakesAGoalReachedByABounce(string difficulty)
    {
        StartGame(difficulty);
        // This line puts (4,0) on a drawn line, so moving there from (4,1) is a bounce and the
        // computer can go on into winPoint2 in the same turn.
        PM.gameMap.AddEdge(P(3, 1), P(4, 0));
        ComputerAt(4, 2, 4, 1);
        ComputerPlays();
        Assert.True(Logged("Game ended won player:2"));
        // The win must be by the ball standing in winPoint2 itself, not by the other player
        // losing.
        Assert.Same(PM.gameMap.winPoint2, PM.currentLocation);
    }

    [Theory]
    [InlineData("Easy")]
    [InlineData("Medium")]
    [InlineData("Hard")]
    public void AvoidsAnOwnGoalAndATrap(string difficulty)
    {
        // Beside its own goal, from (4,10), and beside the corner (0,0), a trap, from (1,1).
        foreach (int[] board in new[] { new[] { 4, 9, 4, 10 }, new[] { 2, 2, 1, 1 } })
        {
            // Each seed gets a restarted engine and a new game, so no lines carry over from the
            // previous board.
            for (int seed = 0; seed < 3; seed++)
            {
                Restart();
                StartGame(difficulty);
                // Seeded after the game has loaded and just before the search, so each run's
                // random choices start from this seed.
                UnityEngine.Random.InitState(seed);
                ComputerAt(board[0], board[1], board[2], board[3]);
                ComputerPlays();
                // A move into its own goal or into the trap corner gives MoveResult.Lose, which
                // would end the game.
                Assert.False(PM.gameEnded);
            }
        }
    }

    /// <summary>Whether player 1, moving from p, can bounce on to the top goal within its turn.</summary>
    static bool GoalInReply(Point p)
    {
        // Depth-first search over player 1's moves from p. A Win is a goal, and an Accepted move
        // (a bounce) recurses from the new point. EndTurn, Rejected and Lose end that branch. The
        // test turns bktMap on and empties bktEdges before the first call.
        Map map = PM.gameMap;
        foreach (Point next in map.GetValidNeighbors(p))
        {
            MoveResult result = map.GetMoveResult(p, next, 1);
            var e = new Edge(p, next);
            // The line is kept in bktEdges while its branch is searched, so the chain cannot use
            // the same line twice.
            map.bktEdges.Add(e);
            bool goal = result == MoveResult.Win || result == MoveResult.Accepted && GoalInReply(next);
            // Removed before returning, even on success, so bktEdges is left as it was found.
            map.bktEdges.Remove(e);
            if (goal)
                return true;
        }
        return false;
    }

    [Theory]
    [InlineData("Medium", true)]
    [InlineData("Hard", false)]
    public void HardDeniesAGoalInReplyThatMediumLeaves(string difficulty, bool leavesGoal)
    {
        StartGame(difficulty);
        // Two columns of lines up to player 1's goal: points to bounce along on the way up.
        for (int y = 3; y < 10; y++)
        {
            // Every point on the x = 2 and x = 3 columns from y = 3 to 10 lies on a line, so
            // player 1 can bounce along them up towards the top goal.
            PM.gameMap.AddEdge(P(2, y), P(2, y + 1));
            PM.gameMap.AddEdge(P(3, y), P(3, y + 1));
        }
        // Player 1 has just moved (4,7) to (4,6), a point beside both columns.
        ComputerAt(4, 7, 4, 6);
        ComputerPlays();

        // PlayerNum back at 1 shows the computer finished its whole turn before the reply is
        // searched.
        Assert.Equal(1, PM.PlayerNum);
        // A fresh scratch list with bktMap on lets GoalInReply search the real board with nothing
        // left over from the computer's search.
        PM.gameMap.bktEdges = new System.Collections.Generic.List<Edge>();
        PM.gameMap.bktMap = true;
        Assert.Equal(leavesGoal, GoalInReply(PM.currentLocation));
    }

    [Theory]
    [InlineData("Easy")]
    [InlineData("Medium")]
    [InlineData("Hard")]
    public void PlaysOnlyLegalWholeTurnsAndLeavesNoSearchEdges(string difficulty)
    {
        StartGame(difficulty);
        // Eight 150 px drags, one per direction. They are tried in order until one draws a line,
        // because some directions may be refused from where the ball stands.
        string[] drags = { "0 150", "150 150", "-150 150", "150 0", "-150 0", "0 -150", "150 -150", "-150 -150" };
        // At most 12 rounds, stopping as soon as either side ends the game.
        for (int i = 0; i < 12 && !PM.gameEnded; i++)
        {
            // The line count before the round lets Skip take just this round's lines: the player's
            // line and, if the turn passed, the computer's.
            int lines = PM.gameMap.edges.Count;
            Point start = PM.currentLocation;
            foreach (string drag in drags)
            {
                Do("drag " + drag, "wait 0.6");
                if (PM.gameMap.edges.Count > lines)
                    break;
            }
            Do("wait 4");
            var turn = PM.gameMap.edges.Skip(lines).ToList();
            Assert.NotEmpty(turn);
            // Each line must start where the previous one ended, so the round forms one unbroken
            // path from where the ball stood.
            Assert.Same(start, turn[0].point1);
            for (int j = 1; j < turn.Count; j++)
                Assert.Same(turn[j - 1].point2, turn[j].point1);
            Assert.False(PM.gameMap.bktMap);
            Assert.Empty(PM.gameMap.bktEdges);
            Assert.True(PM.gameEnded || PM.PlayerNum == 1);
        }
    }
}
