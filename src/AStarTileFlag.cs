/// <summary>
/// The tile bits of a map file's tile byte, as XPathfinder reads and writes them.
/// </summary>
public enum AStarTileFlag : byte
{
    walkable = 1,
    safe = 2,
    interactSafe = 4,
    vipZone = 8,
}
