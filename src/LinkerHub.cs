/// <summary>
/// Links from the screens into the world map: the map goes to the tile asked for, and Tile is
/// the tile it is on.
/// </summary>
public class LinkerHub
{
    public static LinkerHub Instance { get; } = new LinkerHub();

    public LPTile Tile { get; private set; }

    public void LHGotoTile(LPTile tile)
    {
        Tile = tile;
    }
}
