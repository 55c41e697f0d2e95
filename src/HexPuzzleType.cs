/// <summary>
/// Four puzzle piece kinds: orange, green, blue and middle.
/// </summary>
public enum HexPuzzleType
{
    orange,
    green,
    blue,
    middle,
}
