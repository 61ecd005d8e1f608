/*
 * Models the board as a sizeX by sizeY grid of points plus two goal points just outside the top
 * and bottom rows, and records drawn lines as edges. Construction creates the points, then walls
 * the border with edges down both sides and along the top and bottom rows, except next to the
 * middle cell of each row, which leaves an opening towards each goal. Neighbour queries treat any
 * edge as blocking, and when bktMap is set also any edge in bktEdges. GetMoveResult judges a
 * proposed line on a copy of the edges without changing the board, while AddEdge commits a line
 * and marks its points visited.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Map
{
    public int sizeX;
    public int sizeY;

    public Point[,] model;

    /// <summary>
    /// winPoint1 sits at (sizeX/2, sizeY) above the board and winPoint2 at (sizeX/2, -1) below it;
    /// player 1 wins by reaching winPoint1 and loses by reaching winPoint2, and player 2 the
    /// reverse.
    /// </summary>
    public Point winPoint1;
    public Point winPoint2;

    public List<Edge> edges;
    /// <summary>
    /// Extra blocking edges, consulted only while bktMap is true.
    /// </summary>
    public List<Edge> bktEdges;
    public bool bktMap;

    public Map(int sizeX, int sizeY)
    {
        this.sizeX = sizeX;
        this.sizeY = sizeY;
        // Points must exist first, because getPoint reads model and both goal points while the
        // border edges are built.
        GeneratePoints();
        GenerateBasicEdges();
    }
    /// <summary>
    /// In-grid coordinates return the model cell and only the two goal coordinates return a point
    /// outside it; anything else gives null, which neighbour lookups use to drop off-board cells.
    /// </summary>
    public Point getPoint(int x, int y)
    {
        if (x < sizeX && x >= 0 && y < sizeY && y >= 0)
            return model[x, y];

        if (winPoint1.x == x && winPoint1.y == y)
            return winPoint1;
        if (winPoint2.x == x && winPoint2.y == y)
            return winPoint2;

        return null;
    }
    private void GeneratePoints()
    {
        // generate points for board
        model = new Point[sizeX, sizeY];
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                model[x, y] = new Point(x, y);
            }
        }

        // generate up/down points
        winPoint1 = new Point(sizeX / 2, sizeY);
        winPoint2 = new Point(sizeX / 2, -1);
    }
    private void GenerateBasicEdges()
    {
        // add column edges
        edges = new List<Edge>();

        // These are the middle cells of the top and bottom rows, not the goal points.
        Point topWin = getPoint(sizeX / 2, sizeY - 1);
        Point bottomWin = getPoint(sizeX / 2, 0);

        // left
        for (int i = 0; i < sizeY - 1; i++)
        {
            Point p1 = getPoint(0, i);
            Point p2 = getPoint(0, i + 1);

            AddEdge(p1, p2);
        }
        // right
        for (int i = 0; i < sizeY - 1; i++)
        {
            Point p1 = getPoint(sizeX - 1, i);
            Point p2 = getPoint(sizeX - 1, i + 1);

            AddEdge(p1, p2);
        }

        // top
        for (int i = 0; i < sizeX - 1; i++)
        {
            Point p1 = getPoint(i, sizeY - 1);
            Point p2 = getPoint(i + 1, sizeY - 1);

            // Skipping any pair that touches the middle cell leaves both segments beside it open,
            // e.g. with sizeX 9 the top edges 3–4 and 4–5 are never added.
            if (topWin == p1) continue;
            if (bottomWin == p1) continue;
            
            if (topWin == p2) continue;
            if (bottomWin == p2) continue;

            AddEdge(p1, p2);
        }

        // down
        for (int i = 0; i < sizeX - 1; i++)
        {
            Point p1 = getPoint(i, 0);
            Point p2 = getPoint(i + 1, 0);


            if (topWin == p1) continue;
            if (bottomWin == p1) continue;

            if (topWin == p2) continue;
            if (bottomWin == p2) continue;

            AddEdge(p1, p2);
        }
    }
    /// <summary>
    /// Directions 0–7 run clockwise from up, as in DirectionInput; any other num gives null, and a
    /// step onto a goal coordinate returns the goal point, e.g. direction 1 from (sizeX/2 - 1,
    /// sizeY - 1) reaches winPoint1.
    /// </summary>
    public Point GetNeighbor(Point p, int num)
    {

        switch (num)
        {
            case 0: // up
                return getPoint(p.x, p.y + 1);
            case 1: // right-up
                return getPoint(p.x + 1, p.y + 1);
            case 2: // right
                return getPoint(p.x + 1, p.y);
            case 3: // right-down
                return getPoint(p.x + 1, p.y - 1);
            case 4: // down
                return getPoint(p.x, p.y - 1);
            case 5: // left-down
                return getPoint(p.x - 1, p.y - 1);
            case 6: // left
                return getPoint(p.x - 1, p.y);
            case 7: // left-up
                return getPoint(p.x - 1, p.y + 1);
        }
        return null;
    }
    public Point GetValidNeighbor(Point p, int num)
    {
        Point n = GetNeighbor(p, num);
        if (isValidNeighbor(p, n))
            return n;
        return null;
    }
    /// <summary>
    /// Checks only for nulls and for a blocking edge between the two points, not that they are
    /// adjacent.
    /// </summary>
    public bool isValidNeighbor(Point p, Point neighbor)
    {
        if (p == null)
            return false;
        if (neighbor == null)
            return false;


        if (Edge.HasEdge(edges, p, neighbor))
            return false;
        if (bktMap && Edge.HasEdge(bktEdges, p, neighbor))
            return false;

        return true;
    }
    public List<Point> GetValidNeighbors(Point p)
    {
        return GetValidNeighbors(p, edges);
    }
    /// <summary>
    /// Starts from the up to eight in-board neighbours and removes each one joined to p by an edge
    /// in localEdges or, when bktMap is set, in bktEdges.
    /// </summary>
    public List<Point> GetValidNeighbors(Point p, List<Edge> localEdges)
    {
        List<Point> neighbors = GetAllNeighbors(p);

        for (int i = 0; i < neighbors.Count; i++)
        {
            if (Edge.HasEdge(localEdges, p, neighbors[i]))
            {
                neighbors.RemoveAt(i);
                // Stepping i back makes the element that shifted into slot i get checked.
                i--;
                continue;
            }
            if (bktMap && Edge.HasEdge(bktEdges, p, neighbors[i]))
            {
                neighbors.RemoveAt(i);
                i--;
                continue;
            }
        }

        return neighbors;
    }
    /// <summary>
    /// A corner cell has three neighbours and a border cell five, because getPoint returns null off
    /// the board.
    /// </summary>
    public List<Point> GetAllNeighbors(Point p)
    {
        List<Point> neighbors = new List<Point>();
        Point n;

        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                if (dx == 0 && dy == 0) continue;

                n = getPoint(p.x + dx, p.y + dy);
                if (n != null)
                    neighbors.Add(n);
            }
        }
        
        return neighbors;
    }
    /// <summary>
    /// Relies on the visited flag that AddEdge and AddEdges set, then scans only bktEdges;
    /// isPointVisitedSlow rescans both lists, and UpdatePointVisited stores that result in the
    /// flag.
    /// </summary>
    public bool isPointVisitedFast(Point p)
    {        
        if (p.visited)
            return true;
        if (!bktMap)
            return false;

        foreach(Edge e in bktEdges)
        {
            if (e.point1 == p) return true;
            if (e.point2 == p) return true;
        }


        return false;        
    }
    public void UpdatePointVisited(Point p)
    {
        p.visited = isPointVisitedSlow(p);
    }
    public bool isPointVisitedSlow(Point p)
    {
        foreach (Edge e in edges)
        {
            if (e.point1 == p) return true;
            if (e.point2 == p) return true;
        }
        if (!bktMap)
            return false;

        foreach (Edge e in bktEdges)
        {
            if (e.point1 == p) return true;
            if (e.point2 == p) return true;
        }

        return false;
    }
    /// <summary>
    /// Checks run in a fixed order: null or zero-length gives None, an existing line in either edge
    /// list gives Rejected, and reaching one's own goal gives Lose before the winning goal gives
    /// Win. Next, a line that leaves point2 with no open neighbour gives Lose. Otherwise the result
    /// is EndTurn when point2 was untouched and Accepted when it already lies on a line.
    /// </summary>
    public MoveResult GetMoveResult(Point point1, Point point2, int player)
    {
        if (point1 == null)
            return MoveResult.None;
        if (point1 == point2)
            return MoveResult.None;
        
        Edge tmpEdge = new Edge(point1, point2);

        // The trial line goes into a copy, so the board's edges list is not changed by asking.
        List<Edge> tmpEdges = new List<Edge>(edges);
        if (bktMap)
            tmpEdges.AddRange(bktEdges);
            
        bool alreadyHasEdge = Edge.HasEdge(tmpEdges, tmpEdge);        
        if (alreadyHasEdge)
            return MoveResult.Rejected;
        Edge.AddEdge(tmpEdges, tmpEdge);

        // player lost
        bool player1Lost = point2 == winPoint2 && player == 1;
        bool player2Lost = point2 == winPoint1 && player == 2;

        if (player1Lost || player2Lost)
            return MoveResult.Lose;


        // player won
        bool player1Won = point2 == winPoint1 && player == 1;
        bool player2Won = point2 == winPoint2 && player == 2;

        if (player1Won || player2Won)
            return MoveResult.Win;

        // check lose condition
        bool movedIntoTrap = GetValidNeighbors(point2, tmpEdges).Count == 0;
        // The trap test already counts the trial line, so the line just drawn back to point1 also
        // counts as blocked.
        if (movedIntoTrap)
            return MoveResult.Lose;

        // check if point has already been visited
        if (!isPointVisitedFast(point2))
            return MoveResult.EndTurn;

        return MoveResult.Accepted;
    }
    public void AddEdge(Point p1, Point p2)
    {
        Edge e = new Edge(p1, p2);
        AddEdge(e);
    }
    /// <summary>
    /// Unlike Edge.AddEdge, this appends without checking for duplicates or null endpoints, and it
    /// marks both endpoints visited for isPointVisitedFast.
    /// </summary>
    public void AddEdge(Edge e)
    {
        edges.Add(e);
        e.point1.visited = true;
        e.point2.visited = true;
    }
    public void AddEdges(List<Edge> listEdges)
    {
        edges.AddRange(listEdges);

        foreach (Edge e in listEdges)
        {            
            e.point1.visited = true;
            e.point2.visited = true;
        }
    }
}
