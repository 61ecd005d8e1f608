/// <summary>
/// Four game modes numbered 0 to 3; SinglePlayer is the default.
/// </summary>
public enum GameType
{
    SinglePlayer = 0,
    Hotseat = 1,
    Championship = 2,
    Online = 3
}
