/*
 * Persistent singleton holding settings that outlive a scene: game type, difficulty, and the
 * country and stats managers. Difficulty is stored in PlayerPrefs as a name string and restored in
 * Start. The Escape key steps back through MainMenuManager's panels, or quits from the first
 * panel. AddToScores is where match results update local stats, leaderboards and achievements.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public CountryManager countryManager;
    public StatsManager statsManager;
    public GameType gameType;

    public GameDifficulty gameDifficulty = GameDifficulty.Easy;

    /// <summary>
    /// The first instance survives scene loads; any later copy destroys itself immediately, so
    /// Instance stays unique.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {
        LoadDifficulty();
        // Keeps the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Values other than the three known ones fall back to "Easy".
    /// </summary>
    public static string GetDifficultyString(GameDifficulty difficulty)
    {
        string s = "Easy";
        if (difficulty == GameDifficulty.Easy)
        {
            s = "Easy";
        }
        else if (difficulty == GameDifficulty.Medium)
        {
            s = "Medium";
        }
        else if (difficulty == GameDifficulty.Hard)
        {
            s = "Hard";
        }
        return s;
    }

    public void SetDifficulty(GameDifficulty diff)
    {
        gameDifficulty = diff;
        var diffString = GetDifficultyString(diff);
        PlayerPrefs.SetString("Difficulty", diffString);
    }

    /// <summary>
    /// A missing or empty key means Easy; an unrecognised string leaves gameDifficulty unchanged.
    /// </summary>
    public void LoadDifficulty()
    {
        var diffString = PlayerPrefs.GetString("Difficulty");
        if (string.IsNullOrEmpty(diffString))
        {
            gameDifficulty = GameDifficulty.Easy;
        }
        else if (diffString == "Easy")
        {
            gameDifficulty = GameDifficulty.Easy;
        }
        else if (diffString == "Medium")
        {
            gameDifficulty = GameDifficulty.Medium;
        }
        else if (diffString == "Hard")
        {
            gameDifficulty = GameDifficulty.Hard;
        }
    }

    public void UpdateUI()
    {
    }

    private void Update()
    {
        HandleBackButton();
    }

    private void HandleBackButton()
    {
        // Escape is also what the Android back button reports. IndexOf returns -1 when the active
        // panel is not in the list, and that case also leads to ShowPreviousPanel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            var mm = MainMenuManager.Instance;
            var prevIndex = mm.MenuPanels.IndexOf(mm.activePanel);
            if (prevIndex == 0)
            {
                Debug.Log("Quitting App");
                Application.Quit();
            }
            else
            {
                MainMenuManager.Instance.ShowPreviousPanel();
            }
        }
    }

    /// <summary>
    /// Each counter is pre-incremented, so val holds the new count sent to the leaderboard: a third
    /// easy win reports 3 to ld_easy. Single player updates the total and per-difficulty counters,
    /// online updates the multiplayer ones, and hotseat touches neither. Any type other than
    /// hotseat also bumps total_wins or total_loss. Stats are saved before any achievement call.
    /// </summary>
    public void AddToScores(bool win, GameType scoreGameType, GameDifficulty scoreGameDifficulty)
    {
        var val = -1;
        if (scoreGameType == GameType.SinglePlayer)
        {
            val = win ? ++statsManager.sp_total_wins : ++statsManager.sp_total_loss;
            if (scoreGameDifficulty == GameDifficulty.Easy)
            {
                val = win ? ++statsManager.sp_easy_wins : ++statsManager.sp_easy_loss;
                if (win)
                {
                    GPGSManager.Instance.ReportScore(val, LeaderboardId.ld_easy);
                }
            }
            else if (scoreGameDifficulty == GameDifficulty.Medium)
            {
                val = win ? ++statsManager.sp_medium_wins : ++statsManager.sp_medium_loss;
                if (win)
                {
                    GPGSManager.Instance.ReportScore(val, LeaderboardId.ld_medium);
                }
            }
            else if (scoreGameDifficulty == GameDifficulty.Hard)
            {
                val = win ? ++statsManager.sp_hard_wins : ++statsManager.sp_hard_loss;
                if (win)
                {
                    GPGSManager.Instance.ReportScore(val, LeaderboardId.ld_hard);
                }
            }

            // Step-based achievements advance once per single-player win.
            if (win)
            {
                GPGSManager.Instance.AchievementAddStep("YOUR_ACHIEVEMENT_ID_2");
                GPGSManager.Instance.AchievementAddStep("YOUR_ACHIEVEMENT_ID_5");
            }
        }
        else if (scoreGameType == GameType.Online)
        {
            val = win ? ++statsManager.mp_wins : ++statsManager.mp_loss;
            if (win)
            {
                GPGSManager.Instance.ReportScore(val, LeaderboardId.ld_multi);
            }

            if (win)
            {
                GPGSManager.Instance.AchievementAddStep("YOUR_ACHIEVEMENT_ID_4");
            }
        }
        if (scoreGameType != GameType.Hotseat)
        {
            val = win ? statsManager.total_wins++ : statsManager.total_loss++;
        }
        statsManager.Save();

        // Called on every win with the current counts; the divisions turn counts into tiers, e.g.
        // 12 single-player wins passes 12, 2 and 1.
        if (win)
        {
            GPGSManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_1", statsManager.sp_total_wins);
            GPGSManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_2", statsManager.sp_total_wins / 5);
            GPGSManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_5", statsManager.sp_total_wins / 10);
            GPGSManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_3", statsManager.mp_wins);
            GPGSManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_4", statsManager.mp_wins / 5);
        }
    }
}
