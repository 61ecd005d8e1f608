/*
 * Forms a search tree of moves in which each node links back to its parent through prev, so a node
 * stands for the whole path from the root to it. Path helpers rebuild that path by walking prev,
 * then turn it into edges, per-turn node lists or summed scores. turn and endTurn track whose move
 * comes next: a node with endTurn hands play to the other player and starts the next turn number.
 * CollapseToPreviousTurn carries the best BranchScore of a branch back up to the node where the
 * current turn began.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class bktNode
{
    public bktNode prev;
    public Point now;
    public int Player; // 1 or 2
    public int depth;
    public int score;
    /// <summary>
    /// Stays null until CollapseToPreviousTurn sets it; GetScore subtracts it, and UpdateBScore
    /// copies it into bscore.
    /// </summary>
    public int? BranchScore = null;
    public int bscore;
    public bool stop = false; // stop from seeing further child nodes
    public bool best = false; // highlights the best path taken in every turn
    public int turn; // 0 = initial configuration, 1, 2.. for subsequent turns
    public bool endTurn = false;

    public bktNode(bktNode prev, Point now, int Player, int turn)
    {
        this.prev = prev;
        this.now = now;
        this.Player = Player;
        this.turn = turn;
    }
    public bktNode(bktNode prev, Point now, int Player, int turn, int depth)
    {
        this.prev = prev;
        this.now = now;
        this.Player = Player;
        this.turn = turn;
        this.depth = depth;
    }
    /// <summary>
    /// Produces one edge per consecutive pair of nodes, owned by the later node's player, so a
    /// four-node path gives three edges and a lone root gives none.
    /// </summary>
    public List<Edge> GetEdgeList()
    {
        List<Edge> newList = new List<Edge>();
        List<bktNode> nodes = GetNodeList();

        for (int i = 1; i < nodes.Count; i++)
        {
            Edge e = new Edge(nodes[i - 1].now, nodes[i].now);
            e.Player = nodes[i].Player;
            newList.Add(e);
        }

        return newList;
    }
    /// <summary>
    /// Leaves out the last edge, the one into this node, so paths of one or two nodes give an empty
    /// list.
    /// </summary>
    public List<Edge> GetEdgeListNoCurrent()
    {
        List<Edge> newList = new List<Edge>();
        List<bktNode> nodes = GetNodeList();

        for(int i = 1; i < nodes.Count-1; i++)
        {
            Edge e = new Edge(nodes[i - 1].now, nodes[i].now);
            e.Player = nodes[i].Player;
            newList.Add(e);
        }

        return newList;
    }
    public Edge GetCurrentEdge()
    {
        if (prev == null)
            return null;

        Edge e = new Edge(prev.now, now);
        return e;
    }

    /// <summary>
    /// Walks prev back to the root, inserting at the front so the root comes first; every path
    /// helper below rebuilds this list on each call.
    /// </summary>
    public List<bktNode> GetNodeList()
    {
        List<bktNode> list = new List<bktNode>();

        bktNode node = this;
        while (node != null)
        {
            list.Insert(0, node);
            node = node.prev;
        }
        return list;
    }
    public List<bktNode> GetTurnNodeList(int turn)
    {

        List<bktNode> list = GetNodeList(), resultList = new List<bktNode>();
        foreach (bktNode n in list)
            if (n.turn == turn)
                resultList.Add(n);
        return resultList;
    }
    public int GetScore()
    {
        List<bktNode> list = GetNodeList();
        int score = 0;
        foreach (bktNode n in list)
            score += n.score;
        // Only this node's BranchScore is subtracted, and none when it is null.
        score -= BranchScore ?? 0;

        return score;
    }
    public List<Edge> GetFirstTurnEdges()
    {
        List<Edge> edges = GetEdgeList();
        List<Edge> edgesFirstTurn = new List<Edge>();

        // For a lone root the edge list is empty, so this null first edge is never read.
        Edge firstEdge = edges.FirstOrDefault();
        foreach (Edge e in edges)
        {
            if (firstEdge.Player != e.Player)
                break;

            edgesFirstTurn.Add(e);
        }

        return edgesFirstTurn;
    }
    /// <summary>
    /// With endTurn set, player 1 becomes 2 and any other value becomes 1.
    /// </summary>
    public int GetNextPlayer()
    {
        return endTurn ? (Player == 1 ? 2 : 1) : Player;
    }
    public int GetNextTurn()
    {
        return endTurn ? turn + 1 : turn;
    }
    /// <summary>
    /// Returns the parent of the first node on the path with the given turn, which is the last node
    /// before that turn began; if no non-root node has that turn, this node is returned.
    /// </summary>
    public bktNode GetRootOfTurn(int turn)
    {
        List<bktNode> list = GetNodeList();
        bktNode node = list.LastOrDefault();

        foreach (bktNode n in list)
        {
            if (n.turn == turn && n.prev != null)
            {
                node = n.prev;
                break;
            }
        }

        return node;
    }
    /// <summary>
    /// The same search fixed to turn 1.
    /// </summary>
    public bktNode GetEndOfFirstTurn()
    {
        List<bktNode> list = GetNodeList();
        bktNode node = list.LastOrDefault();

        foreach (bktNode n in list)
        {
            if (n.turn == 1 && n.prev != null)
            {
                node = n.prev;
                break;
            }
        }

        return node;
    }
    public bool HasNode(bktNode node)
    {
        List<bktNode> list = GetNodeList();

        if (list.Contains(node))
            return true;
        
        return false;
    }
    public int GetTurnScore(int turn)
    {
        List<bktNode> list = GetNodeList();
        int score = 0;
        foreach (bktNode n in list)
            if (n.turn == turn)
                score += n.score;

        // Subtracts the BranchScore of this node, the last in the path, not the BranchScores of
        // the turn's own nodes.
        score -= list.LastOrDefault().BranchScore ?? 0;
        return score;
    }
    /// <summary>
    /// For example, with parent P (turn 1, score 3) then A (turn 2, score 3) then B (turn 2, score
    /// 5), calling this on B sets B and A to 5. Stepping to A and P, P's unset score defaults to
    /// A's score of 3 and is then raised to 5. Because A's turn is later than P's, P is returned
    /// and marked best. A turn-0 node returns itself with BranchScore 0.
    /// </summary>
    public bktNode CollapseToPreviousTurn()
    {
        bktNode current = this;
        bktNode next = current.prev;
        bktNode bestNode = null;

        if (current.turn == 0)
        {
            current.BranchScore = 0;
            return current;
        }

        // At most 2000 steps; if none reaches a stopping point, bestNode stays null.
        int timeout = 0;
        while (timeout < 2000)
        {
            timeout += 1;
            if (current == null)
            {
                bestNode = null;
                break;
            }
            if (next == null)
            {
                bestNode = current;
                break;
            }

            // assign base score if not defined
            if (current.BranchScore == null)
                current.BranchScore = current.score;
            // An unset parent takes the child's score, not its own, as its starting value.
            if (next.BranchScore == null)
                next.BranchScore = current.score;

            // Computed before next is raised to the maximum, so best records whether this branch
            // matched or beat the parent's earlier score.
            bool best = current.BranchScore >= next.BranchScore;
            next.BranchScore = Mathf.Max(current.BranchScore.Value, next.BranchScore.Value);

            // update bscore depending on new branchscore
            current.UpdateBScore();
            next.UpdateBScore();

            // The walk stops at the first parent from an earlier turn, so only the current turn's
            // nodes are passed through.
            if (current.turn > next.turn)
            {
                bestNode = next;
                if (best)
                    bestNode.best = best; // mark the back propagated best nodes
                break;
            }
            else
            {
                current = current.prev;
                next = next.prev;
            }
        }

        return bestNode;
    }
    public void UpdateBScore()
    {
        if (BranchScore.HasValue)
        {
            bscore = BranchScore.Value;
        }
    }
}
