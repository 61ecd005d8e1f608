using Xunit;

/// <summary>The board's rules, through Map as PlayManager uses it (9 x 11, ball in the middle).</summary>
public class MapTests
{
    readonly Map map = new Map(9, 11);

    Point P(int x, int y)
    {
        return map.getPoint(x, y);
    }

    [Fact]
    public void NewPointEndsTurnAndDrawnLineIsRefused()
    {
        P(4, 5).visited = true;
        Assert.Equal(MoveResult.EndTurn, map.GetMoveResult(P(4, 5), P(4, 6), 1));
        map.AddEdge(P(4, 5), P(4, 6));
        Assert.Equal(MoveResult.Rejected, map.GetMoveResult(P(4, 6), P(4, 5), 2));
    }

    [Fact]
    public void VisitedPointOrBorderBounces()
    {
        map.AddEdge(P(4, 5), P(4, 6));
        Assert.Equal(MoveResult.Accepted, map.GetMoveResult(P(3, 5), P(4, 6), 1));
        Assert.Equal(MoveResult.Accepted, map.GetMoveResult(P(1, 5), P(0, 5), 1));
        // Along the border itself is an existing line.
        Assert.Equal(MoveResult.Rejected, map.GetMoveResult(P(0, 5), P(0, 6), 1));
    }

    [Fact]
    public void GoalsWinForTheAttackerAndLoseForTheDefender()
    {
        Assert.Equal(MoveResult.Win, map.GetMoveResult(P(4, 10), map.winPoint1, 1));
        Assert.Equal(MoveResult.Lose, map.GetMoveResult(P(4, 10), map.winPoint1, 2));
        Assert.Equal(MoveResult.Win, map.GetMoveResult(P(4, 0), map.winPoint2, 2));
        Assert.Equal(MoveResult.Lose, map.GetMoveResult(P(4, 0), map.winPoint2, 1));
        // Beside the goal mouth the top line is border, so the goal is only reached from its front.
        Assert.Null(map.getPoint(3, 11));
    }

    [Fact]
    public void MovingIntoATrapLoses()
    {
        // The corner's only free line is the diagonal in, so taking it leaves the ball no way out.
        Assert.Equal(MoveResult.Lose, map.GetMoveResult(P(1, 1), P(0, 0), 1));
    }
}
