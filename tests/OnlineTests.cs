/*
 * Plays online games against a second PhotonTestClient that takes the other device's part on the
 * same cloud. Other gives a connected, ready peer, and FindMatch goes through the menu into a
 * random room and has the peer join it. OtherMoves sends the peer's moves tagged with the room's
 * current Turn and, after a finishing move, raises Turn and TStart as the other device would. The
 * tests cover waiting for readiness, turn handoff, the turn timer, a peer leaving, a dropped
 * connection, private rooms and ignoring bad moves.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>Online games, with the other device played by the networking stand-in's second client.</summary>
public class OnlineTests : Game
{
    static PlayManager PM
    {
        get { return PlayManager.Instance; }
    }

    /// <summary>Another device: connected, its country chosen and ready, as its InitMultiplayer leaves it.</summary>
    static PhotonTestClient Other(string country = "Brazil")
    {
        var other = new PhotonTestClient("Bob");
        other.Connect();
        other.SetPlayerProperties(new Hashtable { { "country", country }, { "ready", true } });
        return other;
    }

    static int Turn
    {
        // A missing or non-int "Turn" reads as 0, so a room without the property is in turn 0.
        get { return PhotonNetwork.room.customProperties["Turn"] is int t ? t : 0; }
    }

    /// <summary>The other device's move as its KickItMultiplayer sends it: after a finishing move the next turn begins.</summary>
    static void OtherMoves(PhotonTestClient other, int x, int y, bool finished)
    {
        // Turn is read before the room property changes, so the move is tagged with the turn it
        // belongs to. The move payload is the target point as an int array of x and y.
        other.RaiseEvent(finished ? KickItTurnManager.EvFinalMove : KickItTurnManager.EvMove,
            new Hashtable { { "turn", Turn }, { "move", new[] { x, y } } });
        if (finished)
            other.SetRoomProperties(new Hashtable { { "Turn", Turn + 1 }, { "TStart", PhotonNetwork.ServerTimestamp } });
        Do("wait 1");
    }

    static PhotonTestClient FindMatch()
    {
        // The local game is already in a room before the peer is created, so the peer's
        // JoinRandomRoom finds it.
        Do("click Play", "click Multiplayer", "type Nickname Pele", "click SelectCountryMP", "click Spain",
            "click FindMatch", "wait 1");
        var other = Other();
        other.JoinRandomRoom();
        Do("wait 1");
        return other;
    }

    /// <summary>Plays on until it is the other player's turn, in a turn above 0.</summary>
    static void ToOthersTurn(PhotonTestClient other)
    {
        // If the peer starts, it first ends its turn at (4,4). The drag up-right then lands this
        // player on a new point, which passes the turn.
        if (PM.PlayerNum == 2)
            OtherMoves(other, 4, 4, true);
        Do("drag 150 150", "wait 1");
        Assert.Equal(2, PM.PlayerNum);
    }

    [Fact]
    public void RandomMatchWaitsPlaysToAWinAndRematchesWhenBothAreReady()
    {
        Do("click Play", "click Multiplayer", "type Nickname Pele", "click SelectCountryMP", "click Spain",
            "click FindMatch", "wait 1");
        // A random-match room is visible to other players, and the game counts as ended while it
        // waits.
        Assert.True(PhotonNetwork.inRoom);
        Assert.True(PhotonNetwork.room.visible);
        Assert.NotNull(Find("WaitForOtherPlayer"));
        Assert.True(PM.gameEnded);

        // The other player joins before it is ready: the game waits.
        var other = new PhotonTestClient("Bob");
        // The peer joins with a country but no "ready", so no game may start and nothing may
        // throw.
        other.Connect();
        other.SetPlayerProperties(new Hashtable { { "country", "Brazil" } });
        other.JoinRandomRoom();
        Do("wait 1");
        Assert.True(PM.gameEnded);
        Assert.False(Logged("Exception"));
        other.SetPlayerProperties(new Hashtable { { "ready", true } });
        Do("wait 1");
        Assert.Equal("Bob", PM.Player2Name.text);
        Assert.Equal("Pele", PM.Player1Name.text);
        Assert.Equal("Brazil", PM.flag2.sprite.name);
        Assert.Equal("Spain", PM.flag1.sprite.name);
        // The starting player sent to the peer by RPC, as a byte, is the local PlayerNum.
        Assert.Equal((byte)PM.PlayerNum, other.Rpcs.Single(r => r.Method == "SetStartingPlayer").Args[0]);
        Assert.Null(Find("WaitForOtherPlayer"));

        ToOthersTurn(other);
        // Events holds what the peer received, so its last one is this player's finishing move
        // with the ball's end point.
        var sent = (Hashtable)other.Events.Last().Content;
        Assert.Equal(KickItTurnManager.EvFinalMove, other.Events.Last().Code);
        Assert.Equal(new[] { PM.currentLocation.x, PM.currentLocation.y }, (int[])sent["move"]);
        // Sent under the turn it finished, before the next one began.
        Assert.Equal(Turn - 1, sent["turn"]);
        // Only the player to move may move.
        Point before = PM.currentLocation;
        // It is player 2's turn, so the drag changes nothing.
        Do("drag 0 150");
        Assert.Same(before, PM.currentLocation);

        // The peer's finishing move to the diagonal neighbour moves the local ball and passes the
        // turn back.
        OtherMoves(other, before.x + 1, before.y + 1, true);
        Assert.Equal(before.x + 1, PM.currentLocation.x);
        Assert.Equal(1, PM.PlayerNum);

        // A drawn line to (4,10) with the ball moved there makes the drag up a goal for player 1,
        // which counts as a ranked win.
        PM.gameMap.AddEdge(PM.currentLocation, PM.gameMap.getPoint(4, 10));
        PM.currentLocation = PM.gameMap.getPoint(4, 10);
        Do("drag 0 150", "wait 3");
        Assert.NotNull(Find("EndGame"));
        Assert.Equal(1, GameManager.Instance.statsManager.mp_wins);
        Assert.Equal(1, GPGSManager.Instance.bestScores[GPGSIds.leaderboard_multiplayer_wins]);

        // The other device ends too; after Play Again this one waits until it is ready again.
        other.SetPlayerProperties(new Hashtable { { "ready", false } });
        // Play Again waits until the peer is ready again, then resets the ball to the centre and
        // Turn to 0 with a second starting-player RPC.
        Do("click PlayAgain", "wait 1");
        Assert.NotNull(Find("WaitForOtherPlayer"));
        Assert.True(PM.gameEnded);
        other.SetPlayerProperties(new Hashtable { { "ready", true } });
        Do("wait 1");
        Assert.Null(Find("WaitForOtherPlayer"));
        Assert.False(PM.gameEnded);
        Assert.Equal("(4,5)", PM.currentLocation.ToString());
        Assert.Equal(0, Turn);
        Assert.Equal(2, other.Rpcs.Count(r => r.Method == "SetStartingPlayer"));
    }

    [Fact]
    public void TurnTimerDrainsGainsBonusPerBounceAndTimesOutOnce()
    {
        var other = FindMatch();
        // Forty seconds in the first turn with no move leave the game running.
        Do("wait 40");
        Assert.False(PM.gameEnded);

        ToOthersTurn(other);
        Do("wait 9");
        var fill = Find("TurnTimer2").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        // The fill shows the share of turn time left and shrinks as time runs.
        Assert.InRange(fill.fillAmount, 0.62f, 0.7f);

        // A bounce off the border adds 10 s to the turn.
        PM.currentLocation = PM.gameMap.getPoint(1, 5);
        OtherMoves(other, 0, 5, false);
        Assert.Equal(2, PM.PlayerNum);
        Assert.InRange(fill.fillAmount, 0.72f, 0.78f);

        // 11 s have run of the turn's 40.
        Do("wait 28");
        Assert.False(PM.gameEnded);
        // Past 40 s player 2's time runs out and player 1 wins. The extra 30 s check that the
        // timeout fires and is logged only once.
        Do("wait 2", "wait 30");
        Assert.True(PM.gameEnded);
        Assert.True(Logged("Game ended won player:1"));
        Assert.Single(Host.Log, l => l.StartsWith("Turn time ended!"));
    }

    [Fact]
    public void OtherPlayerLeavingMidGameWinsForThisPlayer()
    {
        var other = FindMatch();
        // The peer leaving a random match counts as a ranked win for this player.
        other.LeaveRoom();
        Do("wait 3");
        Assert.True(Logged("Game ended won player:1"));
        Assert.NotNull(Find("EndGame"));
        Assert.Equal(1, GameManager.Instance.statsManager.mp_wins);
    }

    [Fact]
    public void DroppedConnectionShowsDisconnectedUntilBackInARoom()
    {
        FindMatch();
        // Once the connection drops the Disconnected marker shows almost at once.
        PhotonTestClient.DropConnection();
        Do("wait 0.05");
        Assert.NotNull(Find("Disconnected"));
        // KickItConnect tries again within its 5 s retry.
        Do("wait 5");
        Assert.True(PhotonNetwork.inRoom);
        Assert.Null(Find("Disconnected"));
    }

    [Fact]
    public void PrivateRoomIsHiddenFromRandomMatchingAndNotRanked()
    {
        Do("click Play", "click Multiplayer", "click PlayWithFriend", "type RoomName Maracana", "click PlayPrivate", "wait 1");
        // The private room carries the typed name and is hidden from random matching.
        Assert.Equal("Maracana", PhotonNetwork.room.name);
        Assert.False(PhotonNetwork.room.visible);

        var stranger = Other();
        stranger.JoinRandomRoom();
        var friend = Other();
        friend.JoinRoom("Maracana");
        Do("wait 1");
        // The stranger's random join fails with an error, while the friend joins by name, giving
        // two players.
        Assert.NotNull(stranger.LastError);
        Assert.Equal(2, PhotonNetwork.room.playerCount);

        friend.LeaveRoom();
        Do("wait 3");
        Assert.True(Logged("Game ended won player:1"));
        // A win in a private room is logged but adds no wins and saves no stats.
        Assert.Equal(0, GameManager.Instance.statsManager.mp_wins);
        Assert.Equal("", PlayerPrefs.GetString("PlayerStats"));
    }

    [Fact]
    public void MastersStartingPlayerAppliesAndBadMovesAreIgnored()
    {
        // The peer creates the room first, so this device joins as player 2 and does not choose
        // the starting player itself.
        var host = Other();
        host.CreateRoom("HostRoom", new RoomOptions { MaxPlayers = 2 });
        Do("wait 0.1", "click Play", "click Multiplayer", "click FindMatch", "wait 1");
        Assert.Equal("HostRoom", PhotonNetwork.room.name);
        Assert.Equal(2, KickItMultiplayer.Instance.myPlayerNumber);
        Assert.False(Logged("Setting starting player"));

        // The room creator's RPC sets player 2 to start and gives this device control.
        host.RPC("SetStartingPlayer", (byte)2);
        Do("wait 0.1");
        Assert.Equal(2, PM.PlayerNum);
        Assert.True(PM.canControl);

        // After passing the turn, a move with one number and a move given as a string both leave
        // the ball at the centre and raise no exception.
        PM.SwitchPlayer();
        host.RaiseEvent(KickItTurnManager.EvFinalMove, new Hashtable { { "turn", 0 }, { "move", new[] { 4 } } });
        host.RaiseEvent(KickItTurnManager.EvMove, new Hashtable { { "turn", 0 }, { "move", "north" } });
        Do("wait 1");
        Assert.Equal("(4,5)", PM.currentLocation.ToString());
        Assert.False(Logged("Exception"));
    }
}
