/// <summary>
/// Difficulty starts at 1, so the default value 0 names no level.
/// </summary>
public enum GameDifficulty
{
    Easy = 1,
    Medium = 2,
    Hard = 3
}
