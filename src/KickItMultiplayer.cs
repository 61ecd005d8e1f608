/*
 * Links Photon room events and a turn manager to PlayManager during online games. InitMultiplayer
 * publishes this player's country and a "ready" flag as custom properties, and joins a room if
 * already connected. Update waits until a game has ended and both room players are ready, then
 * builds a new KickItTurnManager, clears the room's turn data, and has the master client choose a
 * random starting player that it sends to all clients by RPC. While a game runs, Update fills the
 * active side's turn timer. Moves leave through MakeMoveMultiplayer and arrive through the turn
 * callbacks, where only the opponent's moves are replayed. Room joins give the master client
 * player number 1 and the other client number 2.
 */
using ExitGames.Client.Photon;
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class KickItMultiplayer : Photon.PunBehaviour, IPunTurnManagerCallbacks
{
    /// <summary>
    /// Unlike KickItConnect, this singleton does not survive scene loads. OnDestroy leaves the room
    /// when it goes.
    /// </summary>
    public static KickItMultiplayer Instance;

    #region Private Fields

    /// <summary>
    /// Stays null until the first match begins in Update. After that it is replaced at the start of
    /// every match.
    /// </summary>
    private KickItTurnManager turnManager;

    /// <summary>
    /// Each turn start and each finished move resets the turn to the base length. Every move that
    /// does not end the turn adds the bonus, so a turn with two such moves lasts 30 + 10 + 10 = 50.
    /// </summary>
    public const float MIN_TURN_DURATION = 30;
    public const float BONUS_TURN_DURATION = 10;

    [SerializeField]
    private GameObject GameView;
    [SerializeField]
    private PhotonPlayer currentPlayer;

    [SerializeField]
    private PhotonPlayer otherPlayer;

    [SerializeField]
    public int numberOfPlayers;

    /// <summary>
    /// Set to 1 on the master client and 2 otherwise in OnPlayerJoin. It stays 0 until then, which
    /// makes UpdatePlayersInfo return early.
    /// </summary>
    public int myPlayerNumber;
    public int otherPlayerNumber;

    public List<PhotonPlayer> roomPlayers;
    #endregion

    #region MONOBEHAVIOUR index
    //********* Game Component Functions Came under this region*********
    // Awake, Start, Update etc


    //*************************************Awake Function***************************************
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            DestroyImmediate(gameObject);
        }

        // The local player, used as "me" for custom properties, readiness checks and skipping this
        // client's own moves.
        currentPlayer = PhotonNetwork.player;
    }



    void OnDestroy()
    {
        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom(true);
        }
    }
    //*************************************Update Function***************************************
    void Update()
    {
        if (!OnlineGameCheck())
        {
            return;
        }
        // Shows the waiting panel while this player is ready and the opponent is not yet.
        if (PlayManager.Instance.gameEnded && !hasPlayersReady && playerReady)
        {      
            PlayManager.Instance.WaitForOtherPlayer.gameObject.SetActive(true);
        }

        // Runs once per match, because the block below sets gameEnded to false.
        if (PlayManager.Instance.gameEnded && hasPlayersReady )
        {
            if (turnManager != null)
            {
                // Removing the old component first means only one turn manager reports to this
                // listener, and no turn state carries over from the last match.
                DestroyImmediate(turnManager);
            }
            turnManager = gameObject.AddComponent<KickItTurnManager>();
            turnManager.TurnManagerListener = this;
            turnManager.TurnDuration = MIN_TURN_DURATION;



            KickItTurnManager.ClearRoomProperties();
            PlayManager.Instance.gameEnded = false;
            PlayManager.Instance.WaitForOtherPlayer.gameObject.SetActive(false);


            if (PhotonNetwork.isMasterClient)
            {
                PhotonView photonView = PhotonView.Get(this);
                // Only the master client draws the starting player, so both clients receive the
                // same value. PhotonTargets.All also runs the RPC on the sender.
                var randomStartingPlayer = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : 2;

                Debug.Log("Setting starting player to" + randomStartingPlayer);
                photonView.RPC("SetStartingPlayer", PhotonTargets.All, (byte)randomStartingPlayer);
            }
        }

            if (!PlayManager.Instance.gameEnded)
        {
            // Example: 12 s elapsed of a 30 s turn gives 1 - 0.4 = 0.6. Clamp01 shows overtime as
            // 0 instead of a negative fill.
            float timerFillAmount = Mathf.Clamp01(1 - (turnManager.ElapsedTimeInTurn / turnManager.TurnDuration));

            // Only the timer of the player whose turn it is (PlayerNum) fills, and the other is
            // shown empty.
            if (PlayManager.Instance.PlayerNum == 1)
            {
                PlayManager.Instance.TurnTimer1.Fill(timerFillAmount);
                PlayManager.Instance.TurnTimer2.Fill(0);
            }
            else
            {
                PlayManager.Instance.TurnTimer2.Fill(timerFillAmount);
                PlayManager.Instance.TurnTimer1.Fill(0);
            }

        }
        else
        {
            PlayManager.Instance.TurnTimer1.Fill(0);
            PlayManager.Instance.TurnTimer2.Fill(0);
        }

    }

    [PunRPC]
    public void SetStartingPlayer(object num)
    {
        

        // The byte sent by the RPC arrives boxed as an object. Unboxing it with (byte) would throw
        // if a different numeric type were sent.
        PlayManager.Instance.SetCurrentPlayer((byte)num);

    }


    #endregion



    /// <summary>
    /// INIT OF MULTIPLAYER
    /// </summary>
    public void InitMultiplayer()
    {
        if (!OnlineGameCheck())
        {
            return;
        }

        RefreshUIViews();
        InitMyPlayerInfo();
        UpdatePlayersInfo();

        // When not yet connected, the join happens later in OnConnectedToMaster.
        if (PhotonNetwork.connected && !PhotonNetwork.inRoom)
        {
            KickItConnect.Instance.JoinARoom();
        }

        this.enabled = true;
    }

    bool OnlineGameCheck()
    {
        if (GameManager.Instance == null)
        {
            return false;
        }

        if (GameManager.Instance.gameType != GameType.Online)
        {
            return false;
        }

        return true;
    }


    private void RefreshUIViews()
    {
    }

    public void StartTurn()
    {
        // The duration is reset after BeginTurn, so bonus seconds earned in the previous turn do
        // not carry over.
        turnManager.BeginTurn();
        turnManager.TurnDuration = MIN_TURN_DURATION;
        Debug.Log("Turn duration is now:" + turnManager.TurnDuration);
        Hashtable table = PhotonNetwork.room.customProperties;
        Debug.Log(table.ToStringFull());
    }

    /// <summary>
    /// MOVE - checks if the move is allowed and does the update locally, and sends the move for other player to recieve.
    /// </summary>
    /// <param name="point">The cell being tested to check if the move is possible. </param>
    public void MakeMoveMultiplayer(Point point, bool endturn )
    {
        // The move is sent under its own turn; a move that ends the turn then starts the next.
        int[] movePoses = { point.x, point.y };
        // Coordinates are sent as a two-element int array. Receivers drop anything that is not an
        // int array of at least two entries.
        turnManager.SendMove(movePoses, endturn);
        if (endturn)
        {
            StartTurn();
        }
    }
    public void OnEndTurn()
    {
    
    }

    public void EndGame()
    {
        UnityEngine.Debug.Log("EndGame");
    }

    private void CalculateWinAndLoss()
    {
    }

    private void UpdatePlayersInfo()
    {
        if (myPlayerNumber == 0) { 
            return;
        }

        otherPlayerNumber = (myPlayerNumber == 1) ? 2 : 1;
       
   

        // In a two-player room the next player is the opponent. When this player is alone it can
        // be null, and the calls below handle that.
        PhotonPlayer other = currentPlayer.GetNext();

        CountryInfo countryPl1 = GetPlayerCountryInfo(currentPlayer);
        CountryInfo countryPl2 = GetPlayerCountryInfo(other);

        // Countries are stored by player number, not by side. For example, when myPlayerNumber is
        // 2, countryPlayer1 gets the opponent's country and countryPlayer2 gets this player's.
        PlayManager.Instance.countryPlayer1 = (myPlayerNumber == 1) ? countryPl1 : countryPl2;
        PlayManager.Instance.countryPlayer2 = (otherPlayerNumber == 1) ? countryPl1 : countryPl2;

        PlayManager.Instance.UpdatePlayerName(currentPlayer.name, myPlayerNumber);
        PlayManager.Instance.UpdatePlayerName((other != null) ? other.name : string.Empty, otherPlayerNumber);
        PlayManager.Instance.UpdatePlayerIdentities();
        PlayManager.Instance.drawScript.ReDrawAll();

    }

    private void InitMyPlayerInfo()
    {
        if (GameManager.Instance != null)
        {

            // Publishes the locally chosen country name so the opponent's UpdatePlayersInfo can
            // look it up.
            string countryChosen = GameManager.Instance.countryManager.selectedCountry1.name;
            Hashtable props = new Hashtable {
                { "country", countryChosen}
            };
            currentPlayer.SetCustomProperties(props);

        }
        // The property setter publishes "ready" = true as a custom property.
        playerReady = true;
    }

    private void UpdatePlayerTexts()
    {
        PhotonPlayer currentPlayer = PhotonNetwork.player;
        PhotonPlayer otherPlayer = PhotonNetwork.player.GetNext();

        if (otherPlayer == null) { }
        if (currentPlayer == null) { }
    }

    private CountryInfo GetPlayerCountryInfo(PhotonPlayer player)
    {
        if (player == null) { 
            return null;
        }
        string countryChosen = (string)player.allProperties["country"];
        return GameManager.Instance.countryManager.GetCountryByName(countryChosen);
    }

    void SetPlayerReadyState(bool ready)
    {
        Hashtable props = new Hashtable {
                { "ready", ready}
            };
        currentPlayer.SetCustomProperties(props);

    }
    
    bool GetPlayerReadyState(PhotonPlayer player)
    {
        if(player == null)
        {
            return false;
        }

        // A player who has not published "ready" yet is not ready.
        return (player.allProperties["ready"] as bool?) ?? false;
    }
   
   /// <summary>
   /// Same lookup as the CountryInfo-returning overload, returned through an out parameter instead.
   /// </summary>
   void GetPlayerCountryInfo(PhotonPlayer player, out CountryInfo countryInfo)
    {
        if (player == null)
        {
            countryInfo = null;
            return;
        }

        string countryChosen = (string)player.allProperties["country"];

        countryInfo = GameManager.Instance.countryManager.GetCountryByName(countryChosen);
    }


    private void RestartMap()
    { 
    }



    /// <summary>
    /// True only when the client is connected, in a room with at least two players, and both this
    /// player and the next player have published "ready" as true.
    /// </summary>
    public bool hasPlayersReady
    {
        get
        {
            if (!hasTwoPlayersMP) { 
                return false;
            }
            bool iAmReady = GetPlayerReadyState(currentPlayer);
            bool otherIsReady = GetPlayerReadyState(currentPlayer.GetNext());

            return (iAmReady && otherIsReady);
        }
    }


    public bool hasTwoPlayersMP
    {
        get
        {

            if (!PhotonNetwork.connected)
            {
                return false;
            }


            if (!PhotonNetwork.inRoom)
            {
                return false;
            }

            return (PhotonNetwork.room.playerCount >= 2);

        }
    }


    /// <summary>
    /// Reads and writes the player's custom property instead of a local field, so the value read
    /// back depends on what Photon has stored.
    /// </summary>
    public bool playerReady
    {
        get
        {
            return (GetPlayerReadyState(currentPlayer));
        }
        set
        {
            SetPlayerReadyState(value);
        }
    }



    #region Photon Turn Callbacks

    public void OnPlayerJoin(PhotonPlayer newPlayer)
    {
        RefreshUIViews();


        // A snapshot of the room's players at this moment, used here only for logging.
        roomPlayers = PhotonNetwork.playerList.ToList();

        foreach (PhotonPlayer p in roomPlayers)
        {
            Debug.Log(p);
        }

        // The master client is always player 1, so the two clients get different numbers.
        myPlayerNumber = PhotonNetwork.isMasterClient ? 1 : 2;

        UpdatePlayersInfo();

        // Scores are reset whenever anyone enters the room, including this player.
        PlayManager.Instance.ResetPlayerScores();




        if (PhotonNetwork.room.playerCount == 2)
        {
        }
        else
        {
            Debug.Log("Waiting for another player");

        }
    }

    void IPunTurnManagerCallbacks.OnPlayerFinished(PhotonPlayer player, int turn, object move)
    {

        // A finished move puts the next turn back to the base length.
        turnManager.TurnDuration = MIN_TURN_DURATION;
        Debug.Log("Turn duration is now Recieve OnPlayerFinished:" + turnManager.TurnDuration);

        int[] movePoses = move as int[];
        if (movePoses == null || movePoses.Length < 2)
        {
            return;
        }

        Debug.Log("Recieved finished move from player " + player.name + " to " + movePoses[0] + " " + movePoses[1]);


        // Moves sent by this client also come through here and are skipped. Only the opponent's
        // moves are replayed on the board.
        if (player == currentPlayer)
        {
            return;
        }

        PlayManager.Instance.Move(movePoses[0], movePoses[1], false, true);

    }
    void IPunTurnManagerCallbacks.OnPlayerMove(PhotonPlayer player, int turn, object move)
    {

        // Each move that does not end the turn adds 10 s to the turn.
        turnManager.TurnDuration += BONUS_TURN_DURATION;
        Debug.Log("Turn duration is now Recieve OnPlayerMove: " + turnManager.TurnDuration);

        int[] movePoses = move as int[];
        if (movePoses == null || movePoses.Length < 2)
        {
            return;
        }

        Debug.Log("Recieved move from player " + player.name + " to " + movePoses[0] + " " + movePoses[1]);


        if (player == currentPlayer)
        {
            return;
        }

        PlayManager.Instance.Move(movePoses[0], movePoses[1], false, true);

    }

    void IPunTurnManagerCallbacks.OnTurnBegins(int turn)
    {
        Debug.Log("Turn Begins " + turn);
    }
    void IPunTurnManagerCallbacks.OnTurnCompleted(int turn)
    {
        Debug.Log("Turn Completed " + turn);
    }



    void IPunTurnManagerCallbacks.OnTurnTimeEnds(int turn)
    {
        // On timeout the turn goes to the other player number: 1 becomes 2 and 2 becomes 1.
        int nextPlayerNum = PlayManager.Instance.PlayerNum == 1 ? 2 : 1;
        PlayManager.Instance.WaitAndEnd(nextPlayerNum);
        Debug.Log("Turn time ended! " + turn);
    }

    #endregion



    #region MonoBehaviour CallBacks

    /// <summary>
    /// Called when you leave a room
    /// </summary>
    public override void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom()");
        RefreshUIViews();
    }


    public override void OnJoinedRoom()
    {
        Debug.Log("Have entered room");

        // Entering a room runs the same setup as an opponent arriving.
        OnPlayerJoin(currentPlayer);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {

        Debug.Log("Other player arrived");

        OnPlayerJoin(newPlayer);
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("Other player disconnected! isInactive: " + otherPlayer.isInactive);

        

        KickItTurnManager.ClearRoomProperties();
        PlayManager.Instance.ResetPlayerScores();
        // When the opponent leaves during a game, the match is ended with this client's own player
        // number. When they leave after a game, PlayManager starts over.
        if (!PlayManager.Instance.gameEnded)
        {
            PlayManager.Instance.WaitAndEnd(myPlayerNumber);

        }
        else if (PlayManager.Instance.gameEnded)
        {
            PlayManager.Instance.Start();
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        if (PlayManager.Instance.gameType == GameType.Online)
        {
            PlayManager.Instance.DisconnectedPanel.gameObject.SetActive(true);

        }
    }

    public override void OnJoinedLobby()
    {
        OnConnectedToMaster();
    }


    // At the end of the connection procedure, the player arrives here. the master client is connected.
    public override void OnConnectedToMaster()
    {
        // KickItConnect also receives this callback, but only this handler joins a room, and only
        // in online games.
        if (!OnlineGameCheck())
        {
            return;
        }
        KickItConnect.Instance.JoinARoom();

    }

    #endregion

}
