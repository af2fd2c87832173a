using DB;

/// <summary>
/// What stands on a map tile: an alliance fortress or an alliance temple.
/// </summary>
public class TileData
{
    public AllianceFortressData AllianceFortressData;
    public AllianceTempleData AllianceTempleData;

    public TileData(object data)
    {
        AllianceFortressData = data as AllianceFortressData;
        AllianceTempleData = data as AllianceTempleData;
    }
}
