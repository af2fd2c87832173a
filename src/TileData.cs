using DB;

/// <summary>
/// A tile of the world map: where it is, its id, what stands on it and that site's record.
/// </summary>
public class TileData
{
    public TileType TileType;
    public WonderTowerData WonderTowerData;
    public WonderData WonderData;
    public Coordinate Location;
    public long TileID;
    public AllianceFortressData AllianceFortressData;
    public AllianceTempleData AllianceTempleData;

    public TileData()
    {
    }

    /// <summary>
    /// The tile of an alliance fortress or an alliance temple.
    /// </summary>
    public TileData(object data)
    {
        AllianceFortressData = data as AllianceFortressData;
        AllianceTempleData = data as AllianceTempleData;
    }
}
