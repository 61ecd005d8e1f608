// Stand-in for the Photon networking library (PUN classic): players, rooms, options, views, the
// callback base class and Photon's Hashtable, as the scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonPlayer
{
    internal Room room;

    internal PhotonPlayer(string name)
    {
        this.name = name;
    }

    public int ID { get; internal set; } = -1;
    public string name { get; set; }
    public string userId { get; internal set; }
    public bool isInactive { get; internal set; }
    public Hashtable customProperties { get; } = new Hashtable();
    /// <summary>
    /// Holds only a copy of the custom properties in this stub. PUN's allProperties also holds the
    /// player's name.
    /// </summary>
    public Hashtable allProperties { get { return customProperties.Copy(); } }
    public bool isLocal { get { return this == PhotonNetwork.player; } }
    public bool isMasterClient { get { return room != null && room.Players[0] == this; } }

    public static PhotonPlayer Find(int ID)
    {
        return PhotonNetwork.room == null ? null : PhotonNetwork.room.Players.Find(p => p.ID == ID);
    }

    /// <summary>Set here at once; the room's players hear of it on the next frame.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        customProperties.Merge(propertiesToSet);
        Room r = room;
        object[] playerAndProps = { this, propertiesToSet.Copy() };
        PhotonHandler.Later(() =>
        {
            if (r != null && r == PhotonNetwork.room)
                PhotonNetwork.Call("OnPhotonPlayerPropertiesChanged", playerAndProps);
        });
    }

    /// <summary>The next player in the room by ID, wrapping; null when alone. Players are kept in ID order.</summary>
    public PhotonPlayer GetNext()
    {
        if (room == null || room.Players.Count < 2)
            return null;
        return room.Players[(room.Players.IndexOf(this) + 1) % room.Players.Count];
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'{2}", ID, name, isInactive ? " (inactive)" : "");
    }
}

public class Room
{
    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal readonly int PlayerTtl;
    internal int LastId;

    internal Room(string name, RoomOptions options)
    {
        this.name = name;
        maxPlayers = options.MaxPlayers;
        visible = options.IsVisible;
        open = options.IsOpen;
        PlayerTtl = options.PlayerTtl;
    }

    public string name { get; private set; }
    public int playerCount { get { return Players.Count; } }
    /// <summary>
    /// Setting maxPlayers, visible or open changes only this object in this stub. In PUN the change
    /// is sent to the server and reaches the other players.
    /// </summary>
    public int maxPlayers { get; set; }
    public bool visible { get; set; }
    public bool open { get; set; }
    public Hashtable customProperties { get; } = new Hashtable();

    internal bool CanJoin { get { return open && (maxPlayers == 0 || Players.Count < maxPlayers); } }

    /// <summary>Set here at once; the room's players, this one too, hear of it on the next frame.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        customProperties.Merge(propertiesToSet);
        Hashtable changed = propertiesToSet.Copy();
        PhotonHandler.Later(() =>
        {
            if (this == PhotonNetwork.room)
                PhotonNetwork.Call("OnPhotonCustomRoomPropertiesChanged", changed);
        });
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public int PlayerTtl;
    public bool IsVisible = true;
    public bool IsOpen = true;
}

public class TypedLobby
{
    public string Name;
}

public enum ReceiverGroup
{
    Others = 0,
    All = 1
}

public class RaiseEventOptions
{
    public ReceiverGroup Receivers;
}

/// <summary>
/// Only All and Others exist in this stub. PUN's PhotonTargets also has MasterClient, buffered and
/// via-server targets.
/// </summary>
public enum PhotonTargets
{
    All,
    Others
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServerTimeout,
    DisconnectByClientTimeout
}

public class AuthenticationValues
{
    public string UserId { get; set; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public interface IPunTurnManagerCallbacks
{
    void OnTurnBegins(int turn);
    void OnTurnCompleted(int turn);
    void OnPlayerMove(PhotonPlayer player, int turn, object move);
    void OnPlayerFinished(PhotonPlayer player, int turn, object move);
    void OnTurnTimeEnds(int turn);
}

public class PhotonView : MonoBehaviour
{
    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    /// <summary>Runs at once here when this client is a target; the others get it on the next frame.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
            return;
        parameters = parameters ?? new object[0];
        if (target == PhotonTargets.All)
            RunRpc(methodName, parameters);
        Room r = PhotonNetwork.room;
        PhotonHandler.Later(() =>
        {
            foreach (PhotonTestClient c in PhotonTestClient.In(r))
                c.Rpcs.Add((methodName, parameters));
        });
    }

    internal void RunRpc(string methodName, object[] parameters)
    {
        foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            if (mb != null)
                PhotonNetwork.Invoke(mb, methodName, parameters, true);
    }
}

namespace Photon
{
    /// <summary>The callbacks the scripts override; PUN calls them, as any same-named method, by name.</summary>
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Only these callbacks are virtual in this stub, while PUN's PunBehaviour declares more,
        /// such as OnPhotonPlayerPropertiesChanged. Methods of the same name are still called by
        /// name here.
        /// </summary>
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
    }
}

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }

        public string ToStringFull()
        {
            return "{" + string.Join(", ", this.Select(kv => Typed(kv.Key) + "=" + Typed(kv.Value))) + "}";
        }

        private static string Typed(object o)
        {
            return o == null ? "null" : "(" + o.GetType().Name + ")" + o;
        }

        internal Hashtable Copy()
        {
            Hashtable copy = new Hashtable();
            foreach (KeyValuePair<object, object> kv in this)
                copy[kv.Key] = kv.Value;
            return copy;
        }

        // A null value removes its key, as Photon does with properties.
        internal void Merge(Hashtable changes)
        {
            foreach (KeyValuePair<object, object> kv in changes)
            {
                if (kv.Value == null)
                    Remove(kv.Key);
                else
                    base[kv.Key] = kv.Value;
            }
        }
    }
}
