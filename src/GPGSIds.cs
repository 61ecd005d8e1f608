/// <summary>
/// Ten string constants: five leaderboard IDs (easy, medium and hard mode wins, championships won,
/// multiplayer wins) and five achievement IDs (first victory, 5 and 10 wins, 1 and 5 multiplayer
/// wins). Because they are const, each value is compiled into the code that reads it, so changing
/// one needs that code rebuilt too.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_easy_mode_wins = "YOUR_LEADERBOARD_EASY_MODE_WINS_ID";
    public const string leaderboard_championships_won = "YOUR_LEADERBOARD_CHAMPIONSHIPS_WON_ID";
    public const string achievement_10_wins = "YOUR_ACHIEVEMENT_10_WINS_ID";
    public const string achievement_5_wins = "YOUR_ACHIEVEMENT_5_WINS_ID";
    public const string achievement_first_victory = "YOUR_ACHIEVEMENT_FIRST_VICTORY_ID";
    public const string leaderboard_multiplayer_wins = "YOUR_LEADERBOARD_MULTIPLAYER_WINS_ID";
    public const string achievement_1_multiplayer_win = "YOUR_ACHIEVEMENT_1_MULTIPLAYER_WIN_ID";
    public const string leaderboard_hard_mode_wins = "YOUR_LEADERBOARD_HARD_MODE_WINS_ID";
    public const string achievement_5_multiplayer_wins = "YOUR_ACHIEVEMENT_5_MULTIPLAYER_WINS_ID";
    public const string leaderboard_medium_mode_wins = "YOUR_LEADERBOARD_MEDIUM_MODE_WINS_ID";
}
