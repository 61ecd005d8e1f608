// Stand-in for the Play Games services manager: no sign-in and no server; it keeps each leaderboard's best
// score and each achievement's steps and unlocks in memory, and logs every call.
using System.Collections.Generic;
using UnityEngine;

public enum LeaderboardId
{
    ld_easy,
    ld_medium,
    ld_hard,
    ld_multi
}

public class GPGSManager : MonoBehaviour
{
    public static GPGSManager Instance;

    public Dictionary<string, int> bestScores = new Dictionary<string, int>();
    public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
    public HashSet<string> unlockedAchievements = new HashSet<string>();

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

    public static string GetLeaderboardId(LeaderboardId leaderboard)
    {
        switch (leaderboard)
        {
            case LeaderboardId.ld_easy:
                return GPGSIds.leaderboard_easy_mode_wins;
            case LeaderboardId.ld_medium:
                return GPGSIds.leaderboard_medium_mode_wins;
            case LeaderboardId.ld_hard:
                return GPGSIds.leaderboard_hard_mode_wins;
            default:
                return GPGSIds.leaderboard_multiplayer_wins;
        }
    }

    /// <summary>A leaderboard keeps the best score it was sent.</summary>
    public void ReportScore(int score, LeaderboardId leaderboard)
    {
        string id = GetLeaderboardId(leaderboard);
        Debug.Log("GPGS: report score " + score + " to " + id);
        int best;
        if (!bestScores.TryGetValue(id, out best) || score > best)
            bestScores[id] = score;
    }

    public void AchievementAddStep(string achievementId)
    {
        int steps;
        achievementSteps.TryGetValue(achievementId, out steps);
        achievementSteps[achievementId] = steps + 1;
        Debug.Log("GPGS: achievement " + achievementId + " step " + (steps + 1));
    }

    /// <summary>Unlocks once the count given reaches 1; a lower count leaves it locked.</summary>
    public void UnlockAchievement(string achievementId, int count)
    {
        Debug.Log("GPGS: unlock achievement " + achievementId + " with " + count);
        if (count >= 1)
            unlockedAchievements.Add(achievementId);
    }
}
