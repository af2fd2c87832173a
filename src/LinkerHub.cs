/// <summary>
/// Goes to places in the game: going to a map tile moves the map in view there.
/// </summary>
public class LinkerHub
{
    public static LinkerHub Instance { get; } = new LinkerHub();

    public void LHGotoTile(LPTile tile)
    {
        PVPSystem.Instance.Map.CurrentKXY = new Coordinate(tile.k, tile.x, tile.y);
    }
}
