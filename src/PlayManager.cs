/*
 * Runs one match on the grid: builds the Map, tracks the ball position and whose turn it is, and
 * turns each accepted move into an Edge that DrawScript animates. Moves come from local input,
 * from the AI (started through TimerUI and BackTracker once animations finish), or from the
 * network via KickItMultiplayer. Update re-evaluates every frame whether the local human may move.
 * When a move wins or loses, stats are recorded at once while the end panel waits for the last
 * animation. PlayAgain re-runs Start to reset the board but keeps the round scores.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// Grid dimensions passed to Map; the ball starts at their integer halves.
    /// </summary>
    public int sizeX; //Grid X
    public int sizeY; //Grid Y

    /// <summary>
    /// Whose turn it is, 1 or 2; also the owner stamped on each new edge.
    /// </summary>
    [SerializeField]
    public int PlayerNum = 1;

    public GameDifficulty gameDifficulty = GameDifficulty.Easy;

    public Map gameMap; // model

    public Point currentLocation;
    public DrawScript drawScript;
    public KickItMultiplayer kickitMultiplayer;

    /// <summary>
    /// Gate for local human input, recomputed by StartControlableChecker; AI and remote moves
    /// ignore it.
    /// </summary>
    public bool canControl = true;

    /// <summary>
    /// Set at the end of Start so OnValidate does not redraw before the map exists.
    /// </summary>
    bool init = false;

    public static PlayManager Instance;

    public GameType gameType;

    public CountryInfo countryPlayer1;
    public CountryInfo countryPlayer2;

    public SpriteRenderer flag1;
    public SpriteRenderer flag2;

    public UI_EndGame EndGamePanel;

    public RectTransform DisconnectedPanel;
    public RectTransform WaitForOtherPlayer;

    public GameObject askForReviewPanel;

    public GameObject winFlag;

    public TranstatedText winText;

    public TextMesh Score1;
    public TextMesh Score2;

    public Text Player1Name;
    public Text Player2Name;

    public UI_Timer TimerUI;
    public UI_TurnTimer TurnTimer1;
    public UI_TurnTimer TurnTimer2;

    public UI_Help uiHelp;

    public int ScorePlayer1 = 0;
    public int ScorePlayer2 = 0;

    public GameObject undoButton;

    /// <summary>
    /// willStartAI marks that the AI owes a move once animations finish; aiEngaged blocks human
    /// input while the AI is working.
    /// </summary>
    public bool willStartAI = false;
    public bool aiEngaged = false;

    [SerializeField]
    private CountryInfo lastWinner = null;

    /// <summary>
    /// winPlayer, wonMe and rankedGame are set when a game ends and later decide whether the review
    /// prompt appears.
    /// </summary>
    [SerializeField]
    private int winPlayer = 0; //Player 1 or Player 2

    [SerializeField]
    private bool wonMe;

    private bool rankedGame;

    /// <summary>
    /// Starts true so no input is accepted before Start; online games keep it set there.
    /// </summary>
    public bool gameEnded = true;

    private void OnEnable()
    {
        LanguageManager.onLanguageChanged += LanguageManager_onLanguageChanged;
    }

    private void OnDestroy()
    {
        LanguageManager.onLanguageChanged -= LanguageManager_onLanguageChanged;
    }

    /// <summary>
    /// Re-translates the end panel text without forcing the panel open.
    /// </summary>
    private void LanguageManager_onLanguageChanged()
    {
        UpdateEndGamePanel(false);
    }

    void Awake()
    {
        // Unlike GameManager, this is not kept across scenes; each new instance replaces the
        // reference.
        Instance = this;
    }

    public void Start()
    {
        if (GameManager.Instance != null)
        {
            this.gameType = GameManager.Instance.gameType;
            this.gameDifficulty = GameManager.Instance.gameDifficulty;
        }

        gameMap = new Map(sizeX, sizeY);
        // With sizeX 8 and sizeY 10 this is (4,5); it is marked visited before the first redraw so
        // its circle is shown.
        currentLocation = gameMap.getPoint(sizeX / 2, sizeY / 2); // The middle of the map.
        currentLocation.visited = true;

        // PlayAgainCo runs Start again, so everything here resets a round, while ScorePlayer1 and
        // ScorePlayer2 carry over.
        PlayerNum = 1;
        winPlayer = 0;

        InitPlayerIdentities();
        UpdatePlayerIdentities();

        drawScript.ReDrawAll();

        Player1Name.enabled = false;
        Player2Name.enabled = false;

        EndGamePanel.gameObject.SetActive(false);

        UpdateFlagHighlights();

        // Undo is offered only in hotseat.
        undoButton.SetActive(gameType == GameType.Hotseat);

        DisconnectedPanel.gameObject.SetActive(false);
        WaitForOtherPlayer.gameObject.SetActive(false);

        if (gameType != GameType.Online)
            this.gameEnded = false;

        if (gameType == GameType.Online)
            KickItMultiplayer.Instance.InitMultiplayer();

        init = true;
    }

    private void Update()
    {
        StartAiChecker();
        StartControlableChecker();
    }

    void OnValidate()
    {
        if (!init)
            return;
        drawScript.ReDrawAll();
    }

    public void SwitchPlayer()
    {
        PlayerNum = (PlayerNum == 1) ? 2 : 1;
        UpdateFlagHighlights();
    }

    public void SetCurrentPlayer(int playernum)
    {
        PlayerNum = playernum;
        UpdateFlagHighlights();
    }

    public bool DirectionalMove(int x, int y, bool aiMove)
    {
        // Offsets are relative to the ball, e.g. (1,-1) is one diagonal step; an off-grid target
        // returns false.
        var next = gameMap.getPoint(currentLocation.x + x, currentLocation.y + y);
        if (next == null)
            return false;
        return Move(next, false, false);
    }

    public bool Move(int x, int y, bool aiMove, bool remote = false)
    {
        var next = gameMap.getPoint(x, y);
        if (next == null)
            return false;

        return Move(next, aiMove, remote);
    }

    public bool Move(Point next, bool aiMove, bool remote)
    {
        // Human input is dropped while canControl is false; AI and network moves bypass this gate.
        if (!canControl && !aiMove && !remote)
            return false;

        MoveResult result = gameMap.GetMoveResult(currentLocation, next, PlayerNum);

        if (result == MoveResult.Rejected)
        {
            return false;
        }

        // The edge is added and the ball moved before the outcome is handled, so a winning or
        // losing move is also recorded and drawn.
        Edge e = new Edge(currentLocation, next);
        e.Player = PlayerNum;
        gameMap.AddEdge(e);

        //Move to Location
        currentLocation = next;

        if (result == MoveResult.Win)
        {
            WaitAndEnd(PlayerNum);
            Debug.Log(PlayerNum + "Win");
        }
        if (result == MoveResult.Lose)
        {
            // A losing move awards the game to the other player.
            WaitAndEnd(PlayerNum == 1 ? 2 : 1);
            Debug.Log(PlayerNum + "Lose");
        }
        if (result == MoveResult.EndTurn)
        {
            SwitchPlayer();
        }

        drawScript.AddMoveToDraw(e, aiMove);

        StartControlableChecker();

        // When the turn passes to player 2 in single player, the AI is scheduled; StartAiChecker
        // starts it once the draw queue is empty.
        if (result == MoveResult.EndTurn && gameType == GameType.SinglePlayer && PlayerNum == 2)
        {
            willStartAI = true;
        }

        // Only locally made moves are sent, so a move received from the network is not echoed
        // back; the flag tells the peer whether the turn ended.
        if (!remote && gameType == GameType.Online && KickItMultiplayer.Instance != null)
        {
            KickItMultiplayer.Instance.MakeMoveMultiplayer(next, result == MoveResult.EndTurn);
        }

        return true;
    }

    /// <summary>
    /// The flag is cleared before the timer starts, so the AI is triggered once per turn, and only
    /// after pending animations have finished.
    /// </summary>
    public void StartAiChecker()
    {
        if(willStartAI && !drawScript.drawingMoves)
        {
            Instance.willStartAI = false;
            TimerUI.PlayTimerAnimation(StartAiCallback);
        }
    }

    public void StartAiCallback()
    {
        GetComponent<BackTracker>().StartBackTrack();
    }

    /// <summary>
    /// A local human may move in single player only on player 1's turn, in hotseat on either turn,
    /// and online only on this device's turn once players are ready. Input also stays blocked while
    /// the AI is engaged, animating or scheduled, or while the help panel is shown.
    /// </summary>
    public void StartControlableChecker()
    {
        if (gameEnded)
        {
            canControl = false;
            return;
        }

        var aiMode = gameType == GameType.SinglePlayer && PlayerNum == 1;
        var hotseatMode = gameType == GameType.Hotseat;
        var onlineMode = gameType == GameType.Online && KickItMultiplayer.Instance!=null
            && KickItMultiplayer.Instance.myPlayerNumber==PlayerNum
            && KickItMultiplayer.Instance.hasPlayersReady && !gameEnded;

        var correctPlayerNum = aiMode || hotseatMode || onlineMode;

        var correctTutorialMode = !uiHelp.gameObject.activeInHierarchy;

        if (!aiEngaged && !drawScript.drawingAIMoves && !willStartAI && correctPlayerNum && correctTutorialMode)
        {
            canControl = true;
        }
        else
        {
            canControl = false;
        }
    }

    /// <summary>
    /// Steps back one edge: the ball returns to the edge's start and the turn goes to the player
    /// who made it. Edges with Player 0 are never removed, so undo stops there.
    /// </summary>
    public void UndoOne()
    {
        var e = gameMap.edges.LastOrDefault();
        if (e == null)
            return;
        if (e.Player == 0)
            return;
        gameMap.edges.Remove(e);
        gameMap.UpdatePointVisited(e.point2);
        currentLocation = e.point1;
        PlayerNum = e.Player;

        drawScript.ReDrawAll();
    }

    public void UndoFull()
    {
        // Removes the trailing run of edges made by the same player as the last one, i.e. that
        // player's whole last turn, restoring ball and turn as UndoOne does. The loop is capped at
        // 1000 edges.
        var e = gameMap.edges.LastOrDefault();
        if (e == null)
            return;
        int player = e.Player;

        for (int i = 0; i < 1000; i++)
        {
            e = gameMap.edges.LastOrDefault();
            if (e.Player != player)
                break;
            if (e.Player == 0)
                break;
            gameMap.edges.Remove(e);
            gameMap.UpdatePointVisited(e.point2);
            currentLocation = e.point1;
            PlayerNum = e.Player;
        }

        drawScript.ReDrawAll();
    }

    public void DrawPossibleMove(int x, int y)
    {
        // A preview is drawn only while local input is allowed; an off-grid target is null and
        // just clears the old preview.
        if (!canControl)
            return;

        var next = gameMap.getPoint(currentLocation.x + x, currentLocation.y + y);
        drawScript.drawShoot(currentLocation, next);
    }

    //Helper to pick the player countries, a random one for the AI opponent
    public void InitPlayerIdentities()
    {
        var gm = GameManager.Instance;

        if (gm == null)
            return;

        this.countryPlayer1 = null;
        this.countryPlayer2 = null;

        // Online games leave both countries null here.
        if (gameType == GameType.Hotseat)
        {
            this.countryPlayer1 = gm.countryManager.selectedCountry1;
            this.countryPlayer2 = gm.countryManager.selectedCountry2;
        }
        else if (gameType == GameType.SinglePlayer)
        {
            this.countryPlayer1 = gm.countryManager.selectedCountry1;
            // The AI opponent gets a random country.
            this.countryPlayer2 = gm.countryManager.GetRandomCountry();
        }
    }

    public void UpdatePlayerIdentities()
    {
        // A side with no country has its whole flag group hidden.
        flag1.transform.parent.gameObject.SetActive(countryPlayer1 != null);
        flag2.transform.parent.gameObject.SetActive(countryPlayer2 != null);

        if (countryPlayer1 != null)
            flag1.sprite = countryPlayer1.sprite;

        if (countryPlayer2 != null)
            flag2.sprite = countryPlayer2.sprite;
    }

    public void UpdatePlayerName(string name, int number)
    {
        if (number == 1)
        {
            // An empty name hides the label.
            Player1Name.enabled = !string.IsNullOrEmpty(name);
            Player1Name.text = name;
        }
        else if (number == 2)
        {
            Player2Name.enabled = !string.IsNullOrEmpty(name);
            Player2Name.text = name;
        }
    }

    private void UpdateFlagHighlights()
    {
        RectHighlight rh1 = flag1.transform.parent.GetComponentInChildren<RectHighlight>();
        RectHighlight rh2 = flag2.transform.parent.GetComponentInChildren<RectHighlight>();

        // Any PlayerNum other than 1 highlights player 2.
        if (PlayerNum == 1)
        {
            rh1.HighlightOn();
            rh2.HighlightOff();
        }
        else
        {
            rh1.HighlightOff();
            rh2.HighlightOn();
        }
    }

    public void ResetPlayerScores()
    {
        ScorePlayer1 = 0;
        ScorePlayer2 = 0;
        UpdatePlayerScores();
    }

    private void UpdatePlayerScores()
    {
        Score1.text = ScorePlayer1.ToString();
        Score2.text = ScorePlayer2.ToString();
    }

    public void EndGame(int winPlayer)
    {
        // Any value other than 1 counts as a win for player 2.
        if (winPlayer == 1)
            ScorePlayer1++;
        else
            ScorePlayer2++;

        Score1.text = ScorePlayer1.ToString();
        Score2.text = ScorePlayer2.ToString();

        this.lastWinner = winPlayer == 1 ? this.countryPlayer1 : this.countryPlayer2;

        UpdateEndGamePanel(true);
    }

    /// <summary>
    /// forceShow opens the panel; without it, as on a language change, only the contents are
    /// refreshed. Nothing is written until a winner exists.
    /// </summary>
    private void UpdateEndGamePanel(bool forceShow)
    {
        if (forceShow)
        {
            EndGamePanel.gameObject.SetActive(true);
        }

        if (lastWinner == null)
            return;
        winFlag.GetComponent<Image>().sprite = lastWinner.sprite;
        // Builds the translated line from the country name, the word for wins, and an exclamation
        // mark.
        winText.SetText(LanguageManager.GetS(lastWinner.name) + " " + LanguageManager.GetS("wins") + "!");
    }

    public void WaitAndEnd(int winPlayer)
    {
        // Guards against ending twice; stats are recorded at once, while the panel waits in
        // WaitAndEndCo.
        if (this.gameEnded)
            return;
        this.winPlayer = winPlayer;
        Debug.Log("Game ended won player:" + winPlayer);
        this.gameEnded = true;

        // In online games the local player is marked not ready once the game ends.
        if (gameType == GameType.Online)
            KickItMultiplayer.Instance.playerReady = false;

        this.PlayerStatsUpdate();

        StartCoroutine(WaitAndEndCo(winPlayer));
    }

    private IEnumerator WaitAndEndCo(int winPlayer)
    {
        // The end screen waits until the final move's animation has played. That move is queued
        // after this starts, so the wait looks from the next frame on.
        yield return null;
        while (drawScript.drawingMoves)
        {
            yield return null;
        }
        //One goal sound
        SoundManager.Instance.PlayGoalSound();
        // A one-second pause after the goal sound, before scores and panel update.
        yield return new WaitForSeconds(1f);
        EndGame(winPlayer);
    }

    public void PlayAgain()
    {
        StartCoroutine(PlayAgainCo());
    }

    /// <summary>
    /// If a review prompt was opened, waits first for it to appear and then for it to close. Ads
    /// are skipped when the prompt was shown and for online games; then Start resets the board for
    /// a new round.
    /// </summary>
    private IEnumerator PlayAgainCo()
    {
        var bReview = AskForReview();
        if (bReview)
        {
            while (!askForReviewPanel.activeInHierarchy)
            {
                yield return null;
            }
            while (askForReviewPanel.activeInHierarchy)
            {
                yield return null;
            }
        }

        if (AdsManager.Instance != null && !bReview && gameType != GameType.Online)
            AdsManager.Instance.ShowAds();

        Start();
    }

    public void BackToMenu()
    {
        StartCoroutine(BackToMenuCo());
    }

    private IEnumerator BackToMenuCo()
    {
        var bReview = AskForReview();
        if (bReview)
        {
            while (!askForReviewPanel.activeInHierarchy)
            {
                yield return null;
            }
            while (askForReviewPanel.activeInHierarchy)
            {
                yield return null;
            }
        }

        // Unlike PlayAgainCo, ads may also show here after online games.
        if (AdsManager.Instance != null && !bReview)
            AdsManager.Instance.ShowAds();

        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Shows the review prompt unless the app was rated (RatedApp is 1) or there is no network. It
    /// also needs a ranked win with total_wins at 2, 5, 10, or a multiple of 10 from 20 to 90; e.g.
    /// 30 qualifies and 100 does not.
    /// </summary>
    public bool AskForReview()
    {
        var rateResult = PlayerPrefs.GetInt("RatedApp", 0);
        if (rateResult == 1)
        {
            return false;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        var bCountMatch = GameManager.Instance.statsManager.total_wins == 2
            || GameManager.Instance.statsManager.total_wins == 5
            || GameManager.Instance.statsManager.total_wins == 10
            || (GameManager.Instance.statsManager.total_wins > 10
                && GameManager.Instance.statsManager.total_wins < 100
                && GameManager.Instance.statsManager.total_wins % 10 == 0);

        var bShowRate = this.wonMe && bCountMatch && rankedGame;
        if (bShowRate)
        {
            this.askForReviewPanel.SetActive(true);
            return true;
        }

        return false;
    }

    public void PlayerStatsUpdate()
    {
        if (gameType == GameType.Online)
        {
            // Online, the winner is compared with this device's player number; otherwise the local
            // side is player 1.
            wonMe = winPlayer == KickItMultiplayer.Instance.myPlayerNumber;
        }
        else
        {
            wonMe = winPlayer == 1;
        }

        bool bPrivateGame = gameType == GameType.Online && KickItConnect.Instance.isPrivateGame;
        // Hotseat and private online games are unranked and do not update stats.
        rankedGame = !bPrivateGame && !(gameType == GameType.Hotseat);

        if (rankedGame)
        {
            GameManager.Instance.AddToScores(wonMe, gameType, this.gameDifficulty);
        }
    }
}
