using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Keeps the turns of an online game. The turn number and the time it started live in the room's
/// custom properties, so both devices share them; moves go to every player as events.
/// </summary>
public class KickItTurnManager : Photon.PunBehaviour
{
    public const byte EvMove = 1;
    public const byte EvFinalMove = 2;
    public const string TurnPropKey = "Turn";
    public const string TurnStartPropKey = "TStart";

    public IPunTurnManagerCallbacks TurnManagerListener;

    /// <summary>
    /// Seconds a turn may last before OnTurnTimeEnds.
    /// </summary>
    public float TurnDuration = 20f;

    // The turn, and its start, whose time-out was reported, so it is reported only once.
    private int timedOutTurn;
    private int timedOutStart;

    /// <summary>
    /// Zero until the first BeginTurn.
    /// </summary>
    public int Turn
    {
        get { return ReadRoomInt(TurnPropKey); }
    }

    public float ElapsedTimeInTurn
    {
        get { return (PhotonNetwork.ServerTimestamp - ReadRoomInt(TurnStartPropKey)) / 1000f; }
    }

    void Awake()
    {
        PhotonNetwork.OnEventCall += OnEvent;
    }

    void OnDestroy()
    {
        PhotonNetwork.OnEventCall -= OnEvent;
    }

    void Update()
    {
        int turn = Turn;
        int start = ReadRoomInt(TurnStartPropKey);
        if (turn > 0 && ElapsedTimeInTurn >= TurnDuration && (turn != timedOutTurn || start != timedOutStart))
        {
            timedOutTurn = turn;
            timedOutStart = start;
            if (TurnManagerListener != null)
            {
                TurnManagerListener.OnTurnTimeEnds(turn);
            }
        }
    }

    /// <summary>
    /// Every client, this one too, hears of the new turn through the room property change.
    /// </summary>
    public void BeginTurn()
    {
        PhotonNetwork.room.SetCustomProperties(new Hashtable
        {
            { TurnPropKey, Turn + 1 },
            { TurnStartPropKey, PhotonNetwork.ServerTimestamp }
        });
    }

    /// <summary>
    /// Sent to all players, the sender too, so both sides see moves in the same order.
    /// </summary>
    public void SendMove(object move, bool finished)
    {
        Hashtable content = new Hashtable { { "turn", Turn }, { "move", move } };
        PhotonNetwork.RaiseEvent(finished ? EvFinalMove : EvMove, content, true, new RaiseEventOptions { Receivers = ReceiverGroup.All });
    }

    /// <summary>
    /// Back to turn zero. The start is stamped now, so the clock of the first turn (which never
    /// times out) runs from the new game's start.
    /// </summary>
    public static void ClearRoomProperties()
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }
        PhotonNetwork.room.SetCustomProperties(new Hashtable
        {
            { TurnPropKey, 0 },
            { TurnStartPropKey, PhotonNetwork.ServerTimestamp }
        });
    }

    public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        // A reset to turn zero is no turn beginning.
        object turn = propertiesThatChanged[TurnPropKey];
        if (turn is int && (int)turn > 0 && TurnManagerListener != null)
        {
            TurnManagerListener.OnTurnBegins((int)turn);
        }
    }

    void OnEvent(byte eventCode, object content, int senderId)
    {
        // A manager destroyed while this event was being delivered no longer listens.
        Hashtable data = content as Hashtable;
        if (this == null || TurnManagerListener == null || data == null || (eventCode != EvMove && eventCode != EvFinalMove))
        {
            return;
        }
        PhotonPlayer sender = PhotonPlayer.Find(senderId);
        int turn = data["turn"] is int ? (int)data["turn"] : 0;
        if (eventCode == EvMove)
        {
            TurnManagerListener.OnPlayerMove(sender, turn, data["move"]);
        }
        else
        {
            TurnManagerListener.OnPlayerFinished(sender, turn, data["move"]);
            TurnManagerListener.OnTurnCompleted(turn);
        }
    }

    private static int ReadRoomInt(string key)
    {
        object value = PhotonNetwork.room != null ? PhotonNetwork.room.customProperties[key] : null;
        return value is int ? (int)value : 0;
    }
}
