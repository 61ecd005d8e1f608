/*
 * Renders the match board from PlayManager's map: visited points as numbered circles, edges as
 * coloured lines, the ball, and a preview line for a possible move. ReDrawAll rebuilds everything
 * by destroying and re-creating children under the Points and Lines containers. Both containers
 * are offset so grid coordinates can be used directly as local positions. Single moves are
 * animated through a first-in, first-out queue: AddMoveToDraw appends, and one coroutine at a time
 * drains it, growing the line and sliding the ball. Other code reads drawingMoves and
 * drawingAIMoves to hold back input, the AI and the end screen while animations play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawScript : MonoBehaviour
{
    public GameObject linePrefab;
    public GameObject circlePrefab;
    public GameObject shootPrefab;
    public GameObject MapParent;
    /// <summary>
    /// Containers created on first use by drawLines and drawPoints, parented to MapParent and
    /// reused on later redraws.
    /// </summary>
    public GameObject lines;
    public GameObject points;
    public GameObject shoot;
    public GameObject ball;

    /// <summary>
    /// True while DrawMovesInQueueCo is draining the queue; PlayManager waits on it before starting
    /// the AI turn and the end screen.
    /// </summary>
    public bool drawingMoves;
    /// <summary>
    /// Mirrors the AI flag of the move being animated, so human control stays blocked while an AI
    /// move plays.
    /// </summary>
    public bool drawingAIMoves;
    /// <summary>
    /// Line materials chosen by Edge.Player: 0 is lineNone, 1 and 2 are the players, 3 and 4 are
    /// lineBkt1 and lineBkt2. GetTeamColors recolours the two player materials in place.
    /// </summary>
    public Material lineNone;
    public Material linePlayer1;
    public Material linePlayer2;

    public Material lineBkt1;
    public Material lineBkt2;

    /// <summary>
    /// Pending move animations, consumed front first; an entry stays in the list until its
    /// animation finishes.
    /// </summary>
    public List<DrawMove> moveToDraw = new List<DrawMove>();

    public Color colorVisit = Color.gray;
    public Color colorNotVisit = Color.white;

    /// <summary>
    /// Rebuilds points, lines and ball position from the current map state and discards any move
    /// preview.
    /// </summary>
    public void ReDrawAll()
    {
        GetTeamColors();
        drawPoints();
        drawLines();
        drawBall();

        if (shoot != null)
            Destroy(shoot);
    }

    public void drawPoints()
    {
        if (PlayManager.Instance == null)
        {
            return;
        }

        var map = PlayManager.Instance.gameMap;

        if (points != null)
            DestroyAllChildren(points);
        else
            points = new GameObject("Points");

        // Shifts by half the grid size so the map's centre sits on MapParent's origin; with
        // integer division a sizeX of 9 gives an offset of -4.
        points.transform.parent = MapParent.transform;
        points.transform.localPosition = new Vector3(-map.sizeX / 2, -map.sizeY / 2, 0);

        Point p;
        Point[,] m = map.model;
        int rows = m.GetLength(0);
        int columns = m.GetLength(1);
        for (int x = 0; x < rows; x++)
        {
            for (int y = 0; y < columns; y++)
            {
                p = m[x, y];
                drawPoint(p);
            }
        }
    }

    public void drawPoint(Point p)
    {
        if (PlayManager.Instance == null)
        {
            return;
        }

        var map = PlayManager.Instance.gameMap;
        // Only visited points get a circle, so unvisited intersections stay empty on the board.
        var isVisited = map.isPointVisitedFast(p);
        if (!isVisited)
        {
            return;
        }

        var pos = new Vector3(p.x, p.y);
        GameObject go = (GameObject)Instantiate(circlePrefab, Vector3.zero, Quaternion.identity);
        go.transform.parent = points.transform;
        go.transform.localPosition = pos;

        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        sr.color = isVisited ? colorVisit : colorNotVisit;

        // The label shows the point's score and uses sorting order 1 so it renders above lines,
        // which use order 0.
        TextMesh tm = go.GetComponentInChildren<TextMesh>();
        tm.text = p.score.ToString();
        MeshRenderer mr = tm.GetComponent<MeshRenderer>();
        mr.sortingLayerName = "Default";
        mr.sortingOrder = 1;
    }

    public void drawLines()
    {
        if (PlayManager.Instance == null)
        {
            return;
        }

        var map = PlayManager.Instance.gameMap;

        if (lines != null)
            DestroyAllChildren(lines);
        else
            lines = new GameObject("Lines");

        lines.transform.parent = MapParent.transform;
        lines.transform.localPosition = new Vector3(-map.sizeX / 2, -map.sizeY / 2, 0);

        //clone lists
        var allEdges = new List<Edge>(map.edges);
        // Edges of bktMap are drawn only when that flag is set, after the regular edges.
        if (map.bktMap)
            allEdges.AddRange(map.bktEdges);

        foreach (var ed in allEdges)
        {
            drawLine(ed);
        }
    }

    /// <summary>
    /// Places the line object at point1 and sets vertex 1 to the offset to point2, e.g. from (3,4)
    /// to (4,5) gives (1,1). Player values outside 0 to 4 keep the prefab's material. Returns the
    /// renderer so DrawMoveCo can animate it.
    /// </summary>
    public LineRenderer drawLine(Edge e)
    {
        var pos = new Vector3(e.point1.x, e.point1.y);
        GameObject go = (GameObject)Instantiate(linePrefab, Vector3.zero, Quaternion.identity);
        go.transform.parent = lines.transform;
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one;

        LineRenderer lr = go.GetComponent<LineRenderer>();
        lr.SetPosition(1, new Vector3(e.point2.x - e.point1.x, e.point2.y - e.point1.y));
        lr.sortingLayerName = "Default";
        lr.sortingOrder = 0;

        if (e.Player == 0)
        {
            lr.material = lineNone;
        }
        else if (e.Player == 1)
        {
            lr.material = linePlayer1;
        }
        else if (e.Player == 2)
        {
            lr.material = linePlayer2;
        }
        else if (e.Player == 3)
        {
            lr.material = lineBkt1;
        }
        else if (e.Player == 4)
        {
            lr.material = lineBkt2;
        }
        return lr;
    }

    //Possible Move
    public void drawShoot(Point p1, Point p2)
    {
        // The old preview is removed before the null checks, so a missing or identical target
        // simply clears it.
        if (shoot != null)
            Destroy(shoot);

        if (p1 == null || p2 == null) return;
        if (p1 == p2) return;

        var pos = new Vector3(p1.x, p1.y);
        // The preview is parented to MapParent rather than Points, so the Points offset is added
        // by hand to land on the same grid position.
        pos += points.transform.localPosition;
        GameObject go = (GameObject)Instantiate(shootPrefab, pos, Quaternion.identity);
        shoot = go;
        go.transform.parent = MapParent.transform;
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one;

        LineRenderer lr = go.GetComponent<LineRenderer>();
        lr.SetPosition(1, new Vector3(p2.x - p1.x, p2.y - p1.y));
        lr.sortingLayerName = "Default";
        lr.sortingOrder = 0;

        // Coloured by whose turn it is; only player values 0 to 2 are mapped.
        int player = PlayManager.Instance.PlayerNum;
        if (player == 0)
        {
            lr.material = lineNone;
        }
        else if (player == 1)
        {
            lr.material = linePlayer1;
        }
        else if (player == 2)
        {
            lr.material = linePlayer2;
        }
    }

    public void drawBall()
    {
        DrawBall(PlayManager.Instance.currentLocation);
    }

    /// <summary>
    /// Uses grid coordinates as they are; unlike drawShoot, no offset is added here.
    /// </summary>
    public void DrawBall(Point p)
    {
        var pos = new Vector3(p.x, p.y);
        ball.transform.localPosition = pos;
    }

    /// <summary>
    /// GetComponentsInChildren also returns the object's own Transform, so it is removed from the
    /// list first. Every descendant is destroyed, not only direct children, and outside play mode
    /// nothing is destroyed.
    /// </summary>
    private void DestroyAllChildren(GameObject go)
    {
        var transChildren = go.GetComponentsInChildren<Transform>();
        List<Transform> children = new List<Transform>(transChildren);
        children.Remove(go.transform);
        for (int i = 0; i < children.Count; i++)
        {
            if (Application.isPlaying)
            {
                Destroy(children[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Writes the countries' team colours into the shared player materials, so every line already
    /// using them changes colour too.
    /// </summary>
    private void GetTeamColors()
    {
        var info1 = PlayManager.Instance.countryPlayer1;
        var info2 = PlayManager.Instance.countryPlayer2;

        Color color1;
        Color color2;

        CountryManager.GetTeamColors(info1, info2, out color1, out color2);

        linePlayer1.color = color1;
        linePlayer2.color = color2;
    }

    /// <summary>
    /// Queues an edge for animated drawing and makes sure the draining coroutine is running.
    /// </summary>
    public void AddMoveToDraw(Edge e,bool ai)
    {
        var dm = new DrawMove();
        dm.edge = e;
        dm.AI = ai;
        moveToDraw.Add(dm);
        DrawMovesInQueue();
    }

    public void DrawMovesInQueue()
    {
        StartCoroutine(DrawMovesInQueueCo());
    }

    /// <summary>
    /// Only one instance drains the queue: later calls exit at once while drawingMoves is set, and
    /// the running loop picks up their entries. Each move waits for its own animation, so moves
    /// play one after another in the order they were added.
    /// </summary>
    public IEnumerator DrawMovesInQueueCo()
    {
        if (drawingMoves)
            yield break;
        drawingMoves = true;

        while(moveToDraw.Count>0)
        {
            var dm = moveToDraw[0];
            drawingAIMoves = dm.AI;
            yield return StartCoroutine(DrawMoveCo(dm));

            // Removed only after the animation, so the list never looks empty while a move is
            // still playing.
            moveToDraw.Remove(dm);
        }
        drawingMoves = false;
        drawingAIMoves = false;
    }

    /// <summary>
    /// Grows the new line and moves the ball over 0.2 s for AI moves or 0.5 s otherwise. In the
    /// last frame time/moveTime can pass 1, but Vector3.Lerp clamps t, so both end exactly on
    /// point2. Kick and bounce sounds play only for non-AI moves.
    /// </summary>
    public IEnumerator DrawMoveCo(DrawMove dm)
    {
        float moveTime = dm.AI ? DrawMove.timeAI : DrawMove.timeNormal;

        if (!dm.AI)
        {
            SoundManager.Instance.PlayBallKick();
        }

        float time = 0;
        var e = dm.edge;

        Vector3 ballpos1 = new Vector3(e.point1.x, e.point1.y);
        Vector3 ballpos2 = new Vector3(e.point2.x, e.point2.y);

        LineRenderer lr = drawLine(e);
        Vector3 linePos1 = Vector3.zero;
        Vector3 linePos2 = new Vector3(e.point2.x - e.point1.x, e.point2.y - e.point1.y);

        while (time <= moveTime)
        {
            time += Time.deltaTime;
            Vector3 linepos = Vector3.Lerp(linePos1, linePos2, time / moveTime);
            lr.SetPosition(1, linepos);

            Vector3 ballpos = Vector3.Lerp(ballpos1, ballpos2, time / moveTime);
            ball.transform.localPosition = ballpos;

            yield return null;
        }

        if (!dm.AI)
        {
            SoundManager.Instance.PlayBallBounce();
        }
        // Adds the end point's circle, which drawPoint shows only if the map marks that point
        // visited.
        drawPoint(e.point2);
    }
}

/// <summary>
/// One queued animation; the static durations are shared by all moves.
/// </summary>
public class DrawMove
{
    public Edge edge;
    public bool AI;
    public static float timeAI = 0.2f;
    public static float timeNormal = 0.5f;
}
