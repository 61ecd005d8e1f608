/// <summary>
/// Six color groups, numbered 0 to 5 from White to Blue.
/// </summary>
public enum ColorGroup
{
    White = 0,
    Dark = 1,
    Red = 2,
    Orange = 3,
    Green = 4,
    Blue = 5
}
