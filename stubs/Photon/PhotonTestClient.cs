// Stand-in for a second device in the Photon cloud, for tests only (PUN has no such class): it
// plays the other player, drops the local connection and resets the in-memory cloud.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>
/// Test only: another client of the in-memory cloud. Each action takes effect on the next frame
/// and reaches the game only through the callbacks a remote player's action would cause.
/// </summary>
public class PhotonTestClient
{
    private static readonly List<PhotonTestClient> all = new List<PhotonTestClient>();

    public readonly PhotonPlayer Player;
    public readonly List<(byte Code, object Content, int SenderId)> Events = new List<(byte, object, int)>();
    public readonly List<(string Method, object[] Args)> Rpcs = new List<(string, object[])>();

    public PhotonTestClient(string name = "TestPlayer")
    {
        Player = new PhotonPlayer(name);
        all.Add(this);
    }

    public bool Connected { get; private set; }
    public Room Room { get { return Player.room; } }
    /// <summary>Why the last join or create failed, or null.</summary>
    public string LastError { get; private set; }

    /// <summary>Test only: drops the local client's connection; it leaves its room at once.</summary>
    public static void DropConnection(DisconnectCause cause = DisconnectCause.DisconnectByClientTimeout)
    {
        PhotonNetwork.Drop(cause);
    }

    /// <summary>Test only: forgets every room, client and pending callback.</summary>
    public static void ResetCloud()
    {
        all.Clear();
        PhotonNetwork.Reset();
    }

    internal static List<PhotonTestClient> In(Room r)
    {
        return all.Where(c => r != null && c.Room == r).ToList();
    }

    public void Connect()
    {
        PhotonHandler.Later(() =>
        {
            Connected = true;
            Player.userId = Guid.NewGuid().ToString();
        });
    }

    public void SetPlayerProperties(Hashtable props)
    {
        PhotonHandler.Later(() =>
        {
            Player.customProperties.Merge(props);
            if (InOurRoom)
                PhotonNetwork.Call("OnPhotonPlayerPropertiesChanged", new object[] { Player, props.Copy() });
        });
    }

    public void CreateRoom(string name, RoomOptions options = null)
    {
        Request(() =>
        {
            if (PhotonNetwork.Rooms.Exists(r => r.name == name))
                LastError = "Room " + name + " exists";
            else
                PhotonNetwork.Create(name, options, Player);
        });
    }

    public void JoinRoom(string name)
    {
        Request(() => Join(PhotonNetwork.Rooms.Find(r => r.name == name && r.CanJoin)));
    }

    public void JoinRandomRoom()
    {
        Request(() => Join(PhotonNetwork.FindRandomRoom()));
    }

    public void SetRoomProperties(Hashtable props)
    {
        PhotonHandler.Later(() =>
        {
            if (Room == null)
                return;
            Room.customProperties.Merge(props);
            if (InOurRoom)
                PhotonNetwork.Call("OnPhotonCustomRoomPropertiesChanged", props.Copy());
        });
    }

    /// <summary>Reaches the local client's OnEventCall with this player's ID as sender.</summary>
    public void RaiseEvent(byte eventCode, object content)
    {
        PhotonHandler.Later(() =>
        {
            if (InOurRoom && PhotonNetwork.OnEventCall != null)
                PhotonNetwork.OnEventCall(eventCode, content, Player.ID);
        });
    }

    /// <summary>Runs the [PunRPC] method on our PhotonViews, as a master's RPC to All arrives.</summary>
    public void RPC(string methodName, params object[] parameters)
    {
        PhotonHandler.Later(() =>
        {
            if (InOurRoom)
                foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
                    view.RunRpc(methodName, parameters ?? new object[0]);
        });
    }

    public void LeaveRoom(bool becomeInactive = false)
    {
        PhotonHandler.Later(() => PhotonNetwork.Exit(Player, becomeInactive));
    }

    private bool InOurRoom
    {
        get { return Room != null && Room == PhotonNetwork.room; }
    }

    private void Join(Room r)
    {
        if (r == null)
            LastError = "No room to join";
        else
            PhotonNetwork.Enter(r, Player);
    }

    private void Request(Action action)
    {
        PhotonHandler.Later(() =>
        {
            LastError = Connected && Room == null ? null : "Not connected or already in a room";
            if (LastError == null)
                action();
        });
    }
}
