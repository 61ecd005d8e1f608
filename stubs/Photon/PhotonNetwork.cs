// Stand-in for the Photon networking library (PUN classic) and its cloud: no network, one local
// client, rooms kept in memory, every answer and callback delivered on the next frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The local client. Requests change the in-memory cloud; answers arrive a frame later through
/// PhotonHandler, as a server's would.
/// </summary>
public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;
    public static AuthenticationValues AuthValues;

    internal static readonly List<Room> Rooms = new List<Room>();

    // A join, create or leave is on its way; PUN takes one at a time.
    private static bool busy;

    public static bool connected { get; private set; }
    public static bool connecting { get; private set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer("");
    public static Room room { get { return player.room; } }
    public static bool inRoom { get { return connected && player.room != null; } }
    public static bool isMasterClient { get { return player.isMasterClient; } }
    public static string playerName { get { return player.name; } set { player.name = value; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.Players.ToArray(); } }
    /// <summary>
    /// Comes from the local Time.time in this stub. In PUN it is the Photon server's clock, the
    /// same for every client in a room.
    /// </summary>
    public static int ServerTimestamp { get { return (int)(Time.time * 1000); } }

    /// <summary>
    /// The game version is ignored in this stub. In PUN, clients with different game versions are
    /// kept apart and never meet in rooms.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected || connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed: already connected or connecting.");
            return false;
        }
        connecting = true;
        PhotonHandler.Later(() =>
        {
            // A drop while connecting cancels the attempt.
            if (!connecting)
                return;
            connecting = false;
            connected = true;
            string id = AuthValues != null ? AuthValues.UserId : null;
            player.userId = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
            Call("OnConnectedToMaster");
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        return Request(() =>
        {
            Room r = FindRandomRoom();
            if (r != null)
                Enter(r, player);
            else
                Call("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
        });
    }

    /// <summary>
    /// The lobby is ignored in this stub, and all rooms share one list. In PUN, a typed lobby keeps
    /// its own list of rooms.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return Request(() =>
        {
            Room r = Rooms.Find(x => x.name == roomName);
            if (r == null)
                Create(roomName, roomOptions, player);
            else if (r.CanJoin)
                Enter(r, player);
            else
                Call("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game full or closed" });
        });
    }

    /// <summary>
    /// The lobby is ignored here as well, unlike in PUN.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return Request(() =>
        {
            if (roomName != null && Rooms.Exists(x => x.name == roomName))
                Call("OnPhotonCreateRoomFailed", new object[] { (short)32766, "Game exists" });
            else
                Create(roomName, roomOptions, player);
        });
    }

    /// <summary>Leaves at once; OnLeftRoom and, back on the master server, OnConnectedToMaster follow.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom)
            return false;
        Exit(player, becomeInactive);
        busy = true;
        PhotonHandler.Later(() =>
        {
            busy = false;
            Call("OnLeftRoom");
            if (connected)
                Call("OnConnectedToMaster");
        });
        return true;
    }

    /// <summary>Without options PUN sends to the others only, as here.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom)
            return false;
        ReceiverGroup to = options == null ? ReceiverGroup.Others : options.Receivers;
        Room r = room;
        int sender = player.ID;
        PhotonHandler.Later(() =>
        {
            if (room == r && OnEventCall != null && to == ReceiverGroup.All)
                OnEventCall(eventCode, eventContent, sender);
            foreach (PhotonTestClient c in PhotonTestClient.In(r))
                c.Events.Add((eventCode, eventContent, sender));
        });
        return true;
    }

    private static bool Request(Action answer)
    {
        if (!connected || inRoom || busy)
        {
            Debug.LogError("Operation not allowed now: not connected, already in a room or busy.");
            return false;
        }
        busy = true;
        PhotonHandler.Later(() =>
        {
            busy = false;
            if (connected)
                answer();
        });
        return true;
    }

    internal static Room FindRandomRoom()
    {
        return Rooms.Find(x => x.visible && x.CanJoin);
    }

    internal static void Create(string roomName, RoomOptions options, PhotonPlayer p)
    {
        Room r = new Room(roomName ?? Guid.NewGuid().ToString(), options ?? new RoomOptions());
        Rooms.Add(r);
        if (p == player)
            Call("OnCreatedRoom");
        Enter(r, p);
    }

    internal static void Enter(Room r, PhotonPlayer p)
    {
        p.ID = ++r.LastId;
        p.isInactive = false;
        p.room = r;
        r.Players.Add(p);
        if (p == player)
            Call("OnJoinedRoom");
        else if (r == room)
            Call("OnPhotonPlayerConnected", p);
    }

    internal static void Exit(PhotonPlayer p, bool becomeInactive)
    {
        Room r = p.room;
        if (r == null)
            return;
        r.Players.Remove(p);
        p.room = null;
        // Only a room that keeps players (PlayerTtl) leaves them inactive.
        p.isInactive = becomeInactive && r.PlayerTtl != 0;
        if (r.Players.Count == 0)
            Rooms.Remove(r);
        else if (r == room)
            Call("OnPhotonPlayerDisconnected", p);
    }

    internal static void Drop(DisconnectCause cause)
    {
        if (!connected && !connecting)
            return;
        Exit(player, false);
        connected = connecting = busy = false;
        PhotonHandler.Later(() =>
        {
            Call("OnConnectionFail", cause);
            Call("OnDisconnectedFromPhoton");
        });
    }

    internal static void Reset()
    {
        Rooms.Clear();
        PhotonHandler.Clear();
        connected = connecting = busy = false;
        player = new PhotonPlayer("");
        OnEventCall = null;
        AuthValues = null;
    }

    internal static void Call(string method)
    {
        Dispatch(method, new object[0]);
    }

    internal static void Call(string method, object arg)
    {
        Dispatch(method, new[] { arg });
    }

    // As PUN does: every MonoBehaviour of an active object with a fitting method of that name.
    private static void Dispatch(string method, object[] args)
    {
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (mb != null)
                Invoke(mb, method, args, false);
    }

    internal static void Invoke(MonoBehaviour mb, string method, object[] args, bool rpcOnly)
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // The most derived declaration wins; invoking it dispatches virtually anyway.
        for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(Flags))
            {
                if (m.Name != method || !Fits(m.GetParameters(), args) || rpcOnly && !m.IsDefined(typeof(PunRPC), true))
                    continue;
                try
                {
                    m.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }
    }

    private static bool Fits(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length)
            return false;
        for (int i = 0; i < ps.Length; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                return false;
        return true;
    }
}

/// <summary>
/// The hidden object that delivers the cloud's answers, each on the frame after it was sent.
/// </summary>
public class PhotonHandler : MonoBehaviour
{
    private static readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

    /// <summary>
    /// Empty in this stub, which has no send thread. In PUN it stops the fallback thread that keeps
    /// the connection alive while the main thread is stalled.
    /// </summary>
    public static void StopFallbackSendAckThread()
    {
    }

    internal static void Later(Action answer)
    {
        // Looked up each time, so it is made again after a reset destroyed it.
        if (FindObjectOfType<PhotonHandler>() == null)
        {
            GameObject go = new GameObject("PhotonMono");
            go.AddComponent<PhotonHandler>();
            DontDestroyOnLoad(go);
        }
        queue.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    internal static void Clear()
    {
        queue.Clear();
        foreach (PhotonHandler h in FindObjectsOfType<PhotonHandler>())
            DestroyImmediate(h.gameObject);
    }

    void Update()
    {
        // What is sent this frame, during delivery too, waits for the next one.
        int frame = Time.frameCount;
        List<KeyValuePair<int, Action>> due = queue.FindAll(q => q.Key != frame);
        queue.RemoveAll(q => q.Key != frame);
        foreach (KeyValuePair<int, Action> q in due)
        {
            try
            {
                q.Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
