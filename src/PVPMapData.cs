/// <summary>
/// The world map's tiles. A tile's id is made from its coordinate (kingdom, then X and Y); the
/// wonder and tower tiles carry their site's record from DBManager.
/// </summary>
public class PVPMapData
{
    public static PVPMapData MapData = new PVPMapData();

    public TileData GetTileAt(Coordinate location)
    {
        TileData tile = new TileData();
        tile.Location = location;
        tile.TileID = location.K * 100000000L + location.X * 10000L + location.Y;
        if (WonderUtils.IsWonder(location))
        {
            tile.TileType = TileType.Wonder;
            tile.WonderData = DBManager.inst.DB_Wonder.Get(location.K);
        }
        else if (WonderUtils.IsWonderTower(location))
        {
            tile.TileType = TileType.WonderTower;
            tile.WonderTowerData = DBManager.inst.DB_WonderTower.Get(WonderUtils.GetWonderTowerID(location), location.K);
        }
        return tile;
    }
}
