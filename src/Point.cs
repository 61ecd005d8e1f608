/*
 * Holds a board cell's coordinates and the visited flag that Map sets once a line touches the
 * cell; MoveResult lists the outcomes of Map.GetMoveResult.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Point
{
    public bool visited;
    public int score;

    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// A null point is skipped, and the same list is returned in either case.
    /// </summary>
    public static List<Point> AddPointNotNull(List<Point> list, Point point)
    {
        if (point == null) return list;
        list.Add(point);
        return list;
    }

    public override string ToString()
    {
        return "(" +  x.ToString() + "," + y.ToString() + ")";
    }

}


public enum MoveResult
{
    None,
    Accepted,
    Rejected,
    EndTurn,
    Win,
    Lose,
}
