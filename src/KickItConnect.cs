/*
 * Keeps a single Photon connection manager alive across scenes and keeps trying to connect until a
 * connection holds. Start restores the nickname and private room name from PlayerPrefs, or makes
 * up random ones, sets the Photon player name and starts AutoConnect. The AutoConnect coroutine
 * starts itself again about every five seconds, and the autoconnecting flag stops two cycles from
 * overlapping. JoinARoom either joins or creates a hidden two-player room named roomName, or joins
 * a random room. When a random join fails, a new visible two-player room is created. A lost
 * connection or a scene load restarts AutoConnect.
 */
using ExitGames.Client.Photon;
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;

public class KickItConnect : Photon.PunBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake, and later copies destroy themselves, so other
    /// scripts reach the manager through this field.
    /// </summary>
    public static KickItConnect Instance;

    /// <summary>
    /// Overwritten from the Photon player's userId each time OnConnectedToMaster runs.
    /// </summary>
    public string UserId;

    public string previousRoom;

    /// <summary>
    /// Makes JoinARoom use the named hidden room instead of random matchmaking.
    /// </summary>
    public bool isPrivateGame;

    [SerializeField]
    private GameObject UI_ConnectPanel;

    [SerializeField]
    private GameObject UI_ReconnectPanel;

    #region Private Constants

    /// <summary>
    /// PlayerPrefs keys under which the nickname and the private room name are kept between
    /// sessions.
    /// </summary>
    const string NickNamePrefsKey = "NickName";
    const string RoomNamePrefsKey = "RoomName";

    #endregion

    #region Public Fields

    public string nickName;
    public string roomName;

    #endregion

    #region Private Fields

    /// <summary>
    /// Held true during each five-second wait so that only one wait-and-retry cycle runs at a time.
    /// </summary>
    [SerializeField]
    private bool autoconnecting;

    #endregion


    //   initializing the game
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            //make sure we don't destroy child gameobjects
            if (transform.parent == null)
            {
                // Unity only keeps root objects alive with DontDestroyOnLoad, so an instance that
                // is a child shares its parent's lifetime.
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (Instance != this)
        {
            // DestroyImmediate removes the duplicate in the same frame, before its Start can begin
            // a second AutoConnect loop.
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {
        nickName = GetUserNickname();
        roomName = GetPrivateRoomName();

        if (string.IsNullOrEmpty(nickName))
        {
            // The integer Range excludes its upper bound, so names run from Guest100 to Guest998.
            // This fallback is not saved, so each launch without a stored name gets a new one.
            nickName = "Guest" + UnityEngine.Random.Range(100, 999);
        }

        if (string.IsNullOrEmpty(roomName))
        {
            roomName = "PrivateRoom" + UnityEngine.Random.Range(100, 999);
        }

        PhotonNetwork.playerName = nickName;

        AutoConnect();
    }

    /// <summary>
    /// Null or empty input is ignored, which leaves the previous nickname in memory, in PlayerPrefs
    /// and on Photon.
    /// </summary>
    public void SetUserNickname(string newNickname)
    {
        if (!string.IsNullOrEmpty(newNickname))
        {
            nickName = newNickname;
            PlayerPrefs.SetString(NickNamePrefsKey, nickName);
            PhotonNetwork.playerName = nickName;
        }
    }

    /// <summary>
    /// Returns null when nothing is stored, and Start treats that as a missing name.
    /// </summary>
    public string GetUserNickname()
    {
        if (PlayerPrefs.HasKey(NickNamePrefsKey))
        {
            return PlayerPrefs.GetString(NickNamePrefsKey);
        }
        return null;
    }

    public void SetPrivateRoomName(string newRoomName)
    {
        if (!string.IsNullOrEmpty(newRoomName))
        {
            roomName = newRoomName;
            PlayerPrefs.SetString(RoomNamePrefsKey, roomName);
        }
    }

    public string GetPrivateRoomName()
    {
        if (PlayerPrefs.HasKey(RoomNamePrefsKey))
        {
            return PlayerPrefs.GetString(RoomNamePrefsKey);
        }
        return null;
    }


    public void AutoConnect()
    {
        StartCoroutine(AutoConnectCo());
    }


    /// <summary>
    /// Trace of one cycle. When the device is offline, the coroutine holds the flag, waits 5 s and
    /// starts over. When online, it calls Connect, waits 5 s and starts over. The next pass sees
    /// connected or connecting and ends, so the loop stops once the connection holds.
    /// </summary>
    private IEnumerator AutoConnectCo()
    {
        //5 Frames of waiting before trying to autoconnect
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        //If already connected do not retry to connect!
        if (PhotonNetwork.connected || PhotonNetwork.connecting)
        {
            yield break;
        }

        //Only 1 auto connect attempt at a time
        if (autoconnecting)
        {
            yield break;
        }

        //Check for reachability
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            autoconnecting = true;

            yield return new WaitForSeconds(5);

            autoconnecting = false;

            // Starts a new coroutine and lets this one end, instead of looping inside it.
            AutoConnect();
            yield break;
        }

        autoconnecting = true;
        Connect();

        // Gives the attempt five seconds. If the client is still neither connected nor connecting
        // after that, the next pass tries again.
        yield return new WaitForSeconds(5);

        autoconnecting = false;
        AutoConnect();

        yield break;
    }


    public void Connect()
    {
        Debug.Log("Nickname: " + nickName + " userID: " + UserId, this);

        //Then register and try to connect
        if (PhotonNetwork.AuthValues == null)
        {
            // Default values are created only when none exist, so values assigned earlier are
            // kept.
            PhotonNetwork.AuthValues = new AuthenticationValues();
        }

        // PUN only matches clients that pass the same game version string.
        PhotonNetwork.ConnectUsingSettings("1.0");

        PhotonHandler.StopFallbackSendAckThread();
    }


    public void JoinARoom()
    {
       
        if (isPrivateGame)
        {
            // Every client using the same roomName ends up in the same room. IsVisible false keeps
            // the room out of random matchmaking. PlayerTtl is in milliseconds, so a dropped
            // player's slot is held for 5 seconds.
            PhotonNetwork.JoinOrCreateRoom(roomName, new RoomOptions() { MaxPlayers = 2, PlayerTtl = 5000, IsVisible = false }, null);

        }else
        {
            // When no room is found, Photon calls OnPhotonRandomJoinFailed, which creates a room.
            PhotonNetwork.JoinRandomRoom();
        }
    }




    private void RefreshPanels()
    {

    }
    // At the end of the connection procedure, the player arrives here. the master client is connected.
    public override void OnConnectedToMaster()
    {
        if (PhotonNetwork.connected)
        {
            UI_ConnectPanel.gameObject.SetActive(false);
            UI_ReconnectPanel.gameObject.SetActive(false);
        }
        
        // Cached after each connection for the Connect log line.
        UserId = PhotonNetwork.player.userId;


    }

    // Called once on first connect
    public override void OnJoinedLobby()
    {
        // Joining the lobby is handled the same way as reaching the master server.
        OnConnectedToMaster();
    }


    // This function is called if the player was unable to join a random room. 
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        RoomOptions roomoptions = new RoomOptions() { MaxPlayers = 2, PlayerTtl = 5000 };

        // A null name lets the server pick a unique one. The room stays visible, so later random
        // joiners can find it.
        PhotonNetwork.CreateRoom(null, roomoptions, null);
    }

    // This function is called if the player was able to join a room successfully.
    public override void OnJoinedRoom()
    {
        Debug.Log("Joined room: " + PhotonNetwork.room.name);
    }
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
    }


    public override void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("You were disconnected due to: " + cause + ". this.previousRoom: " + previousRoom);


        AutoConnect();

    }

    /// <summary>
    /// Unity calls this after each scene load. Because the object persists, every load checks the
    /// connection again.
    /// </summary>
    public void OnLevelWasLoaded(int lev)
    {
        AutoConnect();
    }

}
