/// <summary>
/// Links from the screens into the world map: the map goes to the tile asked for, and Tile is
/// the tile it is on.
/// </summary>
public class LinkerHub
{
    private static LinkerHub instance;

    public static LinkerHub Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LinkerHub();
            }
            return instance;
        }
    }

    public LPTile Tile { get; private set; }

    public void LHGotoTile(LPTile tile)
    {
        Tile = tile;
    }
}
