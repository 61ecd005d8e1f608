using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The computer's player in single-player games: searches its whole turn as a tree of bktNode on
/// the map's search edges, then plays the chosen turn move by move.
/// </summary>
public class BackTracker : MonoBehaviour
{
    // Node caps keep a turn well under a second, also on crowded boards with long bounce chains.
    const int MaxNodes = 4000;
    const int MaxReplyNodes = 4000;
    const int MinReplyNodes = 40;
    // Far above the steps a turn can gain, so goals and traps outweigh position.
    const int Goal = 1000;
    const int Threat = Goal / 10;
    // Below any reply, so CollapseToPreviousTurn keeps whole replies rather than single moves.
    const int Floor = -100 * Goal;

    PlayManager pm;
    Map map;
    int nodes;

    public void StartBackTrack()
    {
        pm = GetComponent<PlayManager>();
        map = pm.gameMap;
        pm.aiEngaged = true;
        map.bktEdges = new List<Edge>();
        map.bktMap = true;
        nodes = 0;

        // The root stands for the move that handed over the turn, so its children open turn 1.
        var root = new bktNode(null, pm.currentLocation, pm.PlayerNum == 1 ? 2 : 1, 0);
        root.endTurn = true;
        var cut = new List<bktNode>();
        List<bktNode> ends = Search(root, MaxNodes, false, cut);

        // If the cap cut every safe turn short, the best cut paths are finished depth first.
        foreach (bktNode c in cut.OrderByDescending(n => n.GetScore()))
        {
            if (ends.Exists(n => !Lost(n)) || nodes >= MaxNodes * 3 / 2)
                break;
            ends.AddRange(Search(c, nodes + MaxNodes / 10, true, null));
        }

        if (pm.gameDifficulty == GameDifficulty.Hard && !ends.Exists(Won))
            RateReplies(ends);

        bktNode pick = Choose(ends);
        // A path the cap cut short beats a turn that loses at once.
        if ((pick == null || Lost(pick)) && cut.Count > 0)
            pick = cut[0];
        map.bktMap = false;
        map.bktEdges.Clear();

        if (pick != null)
            foreach (bktNode n in pick.GetNodeList().Skip(1))
                if (!pm.Move(n.now.x, n.now.y, true))
                    break;
        // A path the cap cut short keeps the turn, so the computer thinks again from its end.
        if (pick != null && !pick.endTurn)
            pm.willStartAI = true;
        pm.aiEngaged = false;
    }

    /// <summary>
    /// Grows the turn that follows start until limit nodes exist, nearest its goal first (deepest
    /// first if deep); returns the nodes where the turn ends and adds the bounces left to cut.
    /// </summary>
    List<bktNode> Search(bktNode start, int limit, bool deep, List<bktNode> cut)
    {
        var ends = new List<bktNode>();
        // The order number breaks ties first come, first served.
        var open = new PriorityQueue<bktNode, (int, int)>();
        int order = 0;
        open.Enqueue(start, (0, 0));
        while (open.Count > 0)
        {
            bktNode node = open.Dequeue();
            if (nodes >= limit)
            {
                node.stop = true;
                if (cut != null)
                    cut.Add(node);
                continue;
            }

            // GetMoveResult sees the real edges plus exactly this node's path.
            map.bktEdges.Clear();
            map.bktEdges.AddRange(node.GetEdgeList());
            int player = node.GetNextPlayer();
            int turn = node.GetNextTurn();
            foreach (Point p in map.GetValidNeighbors(node.now))
            {
                MoveResult result = map.GetMoveResult(node.now, p, player);
                var child = new bktNode(node, p, player, turn, node.depth + 1);
                child.score = Score(node.now, p, player, result);
                child.endTurn = result != MoveResult.Accepted;
                if (turn > 1)
                    child.BranchScore = Floor;
                nodes++;

                if (child.endTurn)
                    ends.Add(child);
                else
                    open.Enqueue(child, (deep ? -child.depth : Steps(p, Target(player)), ++order));
            }
        }
        return ends;
    }

    /// <summary>
    /// Hard: searches the opponent's replies from each safe turn, best first while the cap allows,
    /// and carries the best reply's total up to the turn's end as its BranchScore.
    /// </summary>
    void RateReplies(List<bktNode> ends)
    {
        var safe = ends.Where(n => !Lost(n)).OrderByDescending(n => n.GetScore()).ToList();
        int share = Mathf.Max(MinReplyNodes, MaxReplyNodes / Mathf.Max(1, safe.Count));
        int limit = nodes + MaxReplyNodes;
        foreach (bktNode end in safe)
        {
            if (nodes >= limit)
                break;
            end.BranchScore = Floor;
            var cut = new List<bktNode>();
            foreach (bktNode leaf in Search(end, nodes + share, false, cut).Concat(cut))
            {
                // A reply the cap cut short may still bounce on to the goal, so it counts as a threat.
                leaf.BranchScore = leaf.GetTurnNodeList(leaf.turn).Sum(n => n.score) + (leaf.stop ? Threat : 0);
                leaf.CollapseToPreviousTurn();
            }
        }
    }

    bktNode Choose(List<bktNode> ends)
    {
        // Turns that lose at once are played only when nothing else is left.
        var safe = ends.Where(n => !Lost(n)).ToList();
        if (safe.Count == 0)
            safe = ends;
        if (safe.Count == 0)
            return null;

        if (pm.gameDifficulty == GameDifficulty.Easy)
            return safe[Random.Range(0, safe.Count)];

        // Replies are searched only when no win exists, so rated turns are all wins or all
        // searched by Hard; turns the cap left unrated stay out.
        var rated = safe.Where(n => Won(n) || n.BranchScore != null).ToList();
        return (rated.Count > 0 ? rated : safe).OrderByDescending(n => n.GetScore()).First();
    }

    /// <summary>
    /// What a move gains for its player: steps won toward the goal it attacks, plus Goal for a
    /// win, minus Goal for an own goal or a trap.
    /// </summary>
    int Score(Point from, Point to, int player, MoveResult result)
    {
        int gain = Steps(from, Target(player)) - Steps(to, Target(player));
        if (result == MoveResult.Win)
            gain += Goal;
        if (result == MoveResult.Lose)
            gain -= Goal;
        return gain;
    }

    Point Target(int player)
    {
        return player == 1 ? map.winPoint1 : map.winPoint2;
    }

    // With diagonal moves, the steps left are the larger of the two distances.
    static int Steps(Point a, Point b)
    {
        return Mathf.Max(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
    }

    static bool Won(bktNode n)
    {
        return n.score > Goal / 2;
    }

    static bool Lost(bktNode n)
    {
        return n.score < -Goal / 2;
    }
}
