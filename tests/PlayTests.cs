/*
 * Plays single-player and hotseat games from the menu to their end, moving with drags on the board
 * and menu clicks. PlaySinglePlayer and PlayHotseat reach a board. BallBeforeTopGoal sets up a
 * scoring drag, so a drag up then reaches the top goal. The tests check drag input and the
 * computer's reply, the end of a game with stats, ads and review prompts, score bookkeeping,
 * hotseat turns with undo, and help blocking moves.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Games against the computer and on one device, from the menu to their end.</summary>
public class PlayTests : Game
{
    static PlayManager PM
    {
        get { return PlayManager.Instance; }
    }

    static Point Ball
    {
        get { return PM.currentLocation; }
    }

    static void PlaySinglePlayer(string country = "Spain")
    {
        Do("click Play", "click QuickGame", "click SelectCountrySP", "click " + country, "click PlaySP", "wait 1");
    }

    static void PlayHotseat(string country1, string country2)
    {
        Do("click Play", "click Hotseat", "click SelectCountryP1", "click " + country1,
            "click SelectCountryP2", "click " + country2, "click PlayHotseat", "wait 1");
    }

    /// <summary>Puts the ball on a visited point beside the top goal, so a drag up scores.</summary>
    static void BallBeforeTopGoal()
    {
        // Drawing the line first puts (4,10) on a line and keeps the path connected from the ball.
        // The drag up into winPoint1 then wins for player 1 and loses for player 2.
        PM.gameMap.AddEdge(Ball, PM.gameMap.getPoint(4, 10));
        PM.currentLocation = PM.gameMap.getPoint(4, 10);
    }

    [Fact]
    public void DragMovesTheBallThenTheComputerPlaysItsTurn()
    {
        PlaySinglePlayer();
        int lines = PM.gameMap.edges.Count;

        // A 100 px drag is too short to count, so the ball stays at the centre.
        Do("drag 0 100");
        Assert.Equal("(4,5)", Ball.ToString());

        // While held, the preview line follows the drag.
        var centre = new Vector3(Screen.width / 2, Screen.height / 2);
        // Pressed at the centre, then held while moved 120 px up-right. The preview line's end
        // then points one step diagonally, (1,1).
        Host.SetMouse(centre, true, true, false);
        Host.Frame();
        Host.SetMouse(centre + new Vector3(120, 120), false, true, false);
        Host.Frame();
        Assert.Equal(new Vector3(1, 1), PM.drawScript.shoot.GetComponent<LineRenderer>().GetPosition(1));
        // Released 150 px up: (4,6) is a new point, so the turn passes to the computer and input
        // is disabled.
        Host.SetMouse(centre + new Vector3(0, 150), false, true, true);
        Host.Frame();
        Assert.Equal("(4,6)", Ball.ToString());
        Assert.Equal(2, PM.PlayerNum);
        Assert.False(PM.canControl);

        Do("wait 3");
        // Skipping lines + 1 leaves out the player's own line, so only the computer's turn
        // remains, all drawn by player 2 and ending at the ball.
        var computer = PM.gameMap.edges.Skip(lines + 1).ToList();
        Assert.NotEmpty(computer);
        Assert.All(computer, e => Assert.Equal(2, e.Player));
        Assert.Equal(computer.Last().point2, Ball);
        Assert.Equal(1, PM.PlayerNum);
        Assert.True(PM.canControl);
        Assert.Empty(PM.gameMap.bktEdges);
    }

    [Fact]
    public void AWinEndsTheGameSavesStatsAndPlaysAgainOrReturns()
    {
        // Rated already, so the second win brings no review prompt.
        PlayerPrefs.SetInt("RatedApp", 1);
        // One DifficultyRight click selects Medium here, as sp_medium_wins below shows.
        Do("click Play", "click QuickGame", "click DifficultyRight");
        PlaySinglePlayer();
        BallBeforeTopGoal();
        Do("drag 0 150", "wait 3");

        Assert.True(Find<AudioSource>("goal score").isPlaying);
        Assert.NotNull(Find("EndGame"));
        Assert.Equal("Spain", Find<Image>("WinFlag").sprite.name);
        Assert.Equal("Spain wins!", Find<Text>("WinText").text);
        Assert.Equal("1", PM.Score1.text);
        LanguageManager.SetLanguage(1);
        // Switching language while the end panel is open re-translates the win text.
        Assert.Equal("España gana!", Find<Text>("WinText").text);

        // Stats are saved as JSON under PlayerStats.
        var stats = JsonUtility.FromJson<PlayerStatsSaved>(PlayerPrefs.GetString("PlayerStats"));
        Assert.Equal(1, stats.sp_medium_wins);
        Assert.Equal(1, stats.total_wins);
        Assert.Equal(1, GPGSManager.Instance.bestScores[GPGSIds.leaderboard_medium_mode_wins]);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_1", GPGSManager.Instance.unlockedAchievements);

        // Play Again shows one ad, resets the ball, keeps the score at 1 and gives control back.
        Do("click PlayAgain", "wait 1");
        Assert.Equal(1, AdsManager.Instance.adsShown);
        Assert.Null(Find("EndGame"));
        Assert.Equal("(4,5)", Ball.ToString());
        Assert.Equal(1, PM.ScorePlayer1);
        Assert.True(PM.canControl);

        BallBeforeTopGoal();
        Do("drag 0 150", "wait 3", "click BackToMenu", "wait 1");
        // BackToMenu after the second win shows the second ad.
        Assert.Equal(2, AdsManager.Instance.adsShown);
        Assert.Equal("Main", ActivePanel);

        Restart();
        // The second win was saved, and after Restart a new game starts from the centre.
        Assert.Equal(2, GameManager.Instance.statsManager.sp_medium_wins);
        PlaySinglePlayer();
        Do("drag 0 150");
        Assert.Equal("(4,6)", Ball.ToString());
    }

    [Fact]
    public void ReviewPromptOnSecondWinRateYesOpensStoreOnce()
    {
        PlaySinglePlayer();
        // Set to 1, so this win makes total_wins 2, a count that brings the review prompt.
        GameManager.Instance.statsManager.total_wins = 1;
        BallBeforeTopGoal();
        Do("drag 0 150", "wait 3", "click PlayAgain");
        Assert.NotNull(Find("AskForReview"));

        Do("click RateYes", "wait 1");
        Assert.Null(Find("AskForReview"));
        // RateYes opens the store link once, and no ad is shown after this Play Again.
        Assert.Equal("market://details?id=com.fendator.kickit", Host.OpenedUrls.Single());
        Assert.Equal(0, AdsManager.Instance.adsShown);
        Assert.Equal("(4,5)", Ball.ToString());

        // Rated once: never asked again.
        GameManager.Instance.statsManager.total_wins = 4;
        Assert.False(PM.AskForReview());
    }

    [Fact]
    public void ReviewPromptWinCountsAndRateNo()
    {
        PlaySinglePlayer();
        BallBeforeTopGoal();
        Do("drag 0 150", "wait 3");
        var stats = GameManager.Instance.statsManager;
        // These win counts bring no prompt, while those in the next loop each do.
        foreach (int wins in new[] { 1, 3, 11, 100 })
        {
            stats.total_wins = wins;
            Assert.False(PM.AskForReview());
        }
        foreach (int wins in new[] { 2, 5, 10, 20, 90 })
        {
            stats.total_wins = wins;
            Assert.True(PM.AskForReview());
        }
        // RateNo closes the prompt without setting RatedApp.
        Do("click RateNo");
        Assert.Null(Find("AskForReview"));
        Assert.Equal(0, PlayerPrefs.GetInt("RatedApp"));
    }

    [Fact]
    public void ScoresCountByGameTypeAndDifficulty()
    {
        var gm = GameManager.Instance;
        // Traced: a hard single-player win, an easy single-player loss, an online loss and a
        // hotseat win give one each of the first six counts. total_loss is 2, from the easy and
        // online losses, and the hotseat win adds to no count.
        gm.AddToScores(true, GameType.SinglePlayer, GameDifficulty.Hard);
        gm.AddToScores(false, GameType.SinglePlayer, GameDifficulty.Easy);
        gm.AddToScores(false, GameType.Online, GameDifficulty.Easy);
        gm.AddToScores(true, GameType.Hotseat, GameDifficulty.Easy);
        var s = gm.statsManager;
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 2 },
            new[] { s.sp_hard_wins, s.sp_easy_loss, s.sp_total_wins, s.sp_total_loss, s.mp_loss, s.total_wins, s.total_loss });
        // Only the hard win posts a leaderboard score. Easy has no entry because its only game was
        // a loss.
        Assert.Equal(1, GPGSManager.Instance.bestScores[GPGSIds.leaderboard_hard_mode_wins]);
        Assert.False(GPGSManager.Instance.bestScores.ContainsKey(GPGSIds.leaderboard_easy_mode_wins));
    }

    [Fact]
    public void HotseatPlayersAlternateInAllDirectionsWithUndo()
    {
        PlayHotseat("England", "Germany");
        var germany = GameManager.Instance.countryManager.GetCountryByName("Germany");
        // Player 2's lines take Germany's away colour.
        Assert.Equal(germany.ColorAway, PM.drawScript.linePlayer2.color);
        Assert.Equal("Germany", PM.flag2.sprite.name);

        string[] drags = { "0 150", "150 150", "150 0", "150 -150", "0 -150", "-150 -150", "-150 0" };
        string[] path = { "(4,6)", "(5,7)", "(6,7)", "(7,6)", "(7,5)", "(6,4)", "(5,4)" };
        // Each drag reaches a new point, so the turn passes every move: after an even-indexed move
        // player 2 is to play.
        for (int i = 0; i < drags.Length; i++)
        {
            Do("drag " + drags[i], "wait 1");
            Assert.Equal(path[i], Ball.ToString());
            Assert.Equal(i % 2 == 0 ? 2 : 1, PM.PlayerNum);
        }
        // Back onto the visited start: a bounce, the same player moves again.
        Do("drag -150 150", "wait 1");
        // Up-left from (5,4) returns to the visited centre, a bounce, so player 2 moves again.
        // Right then reaches (5,5), which is new.
        Assert.Equal("(4,5)", Ball.ToString());
        Assert.Equal(2, PM.PlayerNum);
        Do("drag 150 0", "wait 1");
        Assert.Equal(1, PM.PlayerNum);

        // Undo takes back one line. UndoTurn then takes back the rest of the turn, back to (5,4)
        // where player 2's turn began.
        Do("click Undo");
        Assert.Equal("(4,5)", Ball.ToString());
        Assert.Equal(2, PM.PlayerNum);
        Do("click UndoTurn");
        Assert.Equal("(5,4)", Ball.ToString());
        Assert.Equal(2, PM.PlayerNum);

        // Twenty more undos unwind the game, leaving only the board's 32 starting lines, all
        // Player 0.
        for (int i = 0; i < 10; i++)
            Do("click UndoTurn", "click Undo");
        Assert.Equal("(4,5)", Ball.ToString());
        Assert.All(PM.gameMap.edges, e => Assert.Equal(0, e.Player));
        Assert.Equal(32, PM.gameMap.edges.Count);
    }

    [Fact]
    public void HotseatGoalEndsWithoutStatsOrPrompt()
    {
        PlayHotseat("France", "Italy");
        GameManager.Instance.statsManager.total_wins = 1;
        // PlayerNum 2 scoring into the top goal is a loss for player 2, so player 1's France wins.
        PM.PlayerNum = 2;
        BallBeforeTopGoal();
        Do("drag 0 150", "wait 3");
        Assert.Equal("France wins!", Find<Text>("WinText").text);
        // Hotseat saves no stats, and despite total_wins being 1 Play Again brings no review
        // prompt.
        Assert.Equal("", PlayerPrefs.GetString("PlayerStats"));
        Do("click PlayAgain", "wait 1");
        Assert.Null(Find("AskForReview"));
        Assert.Equal("(4,5)", Ball.ToString());
    }

    [Fact]
    public void HelpInGameBlocksMoves()
    {
        PlaySinglePlayer();
        // While help is open the drag is ignored. After CloseHelp the same drag moves the ball.
        Do("click HelpGame", "drag 0 150");
        Assert.NotNull(Find("Slide1"));
        Assert.Equal("(4,5)", Ball.ToString());
        Do("click CloseHelp", "drag 0 150");
        Assert.Equal("(4,6)", Ball.ToString());
    }
}
