/*
 * Represents an undirected line between two board points, with static helpers that treat a list of
 * edges as a set. Equivalent ignores direction, so A–B matches B–A, and AddEdge, HasEdge and
 * RemoveEdge all compare through it. The list-returning helpers change the list they are given and
 * return that same list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Edge
{
    public Point point1;
    public Point point2;
    public int Player; // 1 or 2

    public Edge(Point point1, Point point2)
    {
        this.point1 = point1;
        this.point2 = point2;
    }


    /// <summary>
    /// Points are compared by reference, so two separate Point objects with equal coordinates do
    /// not match.
    /// </summary>
    public static bool Equivalent(Edge edge1, Edge edge2)
    {
        if (edge1 == null) return false;
        if (edge2 == null) return false;

        if (edge1.point1 == edge2.point1 && edge1.point2 == edge2.point2)
            return true;

        if (edge1.point2 == edge2.point1 && edge1.point1 == edge2.point2)
            return true;

        return false;
    }
    public static List<Edge> AddEdge(List<Edge> edges, Point Point1, Point Point2)
    {
        Edge newEdge = new Edge(Point1, Point2);
        return AddEdge(edges, newEdge);
    }
    /// <summary>
    /// A null endpoint or an edge already present in either direction leaves the list unchanged.
    /// </summary>
    public static List<Edge> AddEdge(List<Edge> edges, Edge newEdge)
    {
        if (newEdge.point1 == null) return edges;
        if (newEdge.point2 == null) return edges;

        if (HasEdge(edges, newEdge))
            return edges;

        edges.Add(newEdge);
        return edges;
    }
    public static bool HasEdge(List<Edge> edges, Point Point1, Point Point2)
    {
        Edge newEdge = new Edge(Point1, Point2);
        return HasEdge(edges, newEdge);
    }
    public static bool HasEdge(List<Edge> edges, Edge newEdge)
    {
        foreach (Edge e in edges)
            if (Equivalent(e, newEdge))
                return true;

        return false;
    }
    public static List<Edge> RemoveEdge(List<Edge> edges, Edge newEdge)
    {
        Edge edgeToRemove = null;

        // Scans the whole list and removes only the last equivalent edge found.
        foreach (Edge edge in edges)
            if (Equivalent(edge, newEdge))
                edgeToRemove = edge;

        if (edgeToRemove != null)
            edges.Remove(edgeToRemove);
        return edges;
    }
}
