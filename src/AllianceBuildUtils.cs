using DB;

/// <summary>
/// Sums over an alliance's war buildings, and the icons and ore of each. A building is given as
/// fortress or temple data, or as the TileData holding one.
/// </summary>
public static class AllianceBuildUtils
{
    public static string GetIconPathByAllianceBuildingType(int type)
    {
        return "Texture/AllianceBuilding/alliance_building_" + type;
    }

    /// <summary>
    /// The ore left in all of the alliance's fortresses and its temple.
    /// </summary>
    public static long GetAllianceTotalLeftOreAmount(long allianceId)
    {
        long total = 0;
        foreach (AllianceFortressData fortress in DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceId))
        {
            total += fortress.AcOre;
        }
        AllianceTempleData temple = DBManager.inst.DB_AllianceTemple.GetByAllianceID(allianceId);
        if (temple != null)
        {
            total += temple.AcOre;
        }
        return total;
    }

    public static long GetAllianceBuildingLeftOreAmount(object data)
    {
        return AllianceWarOreModel.GetBuildingCurrentOre(Building(data));
    }

    /// <summary>
    /// The building's even share of its alliance's ore: the total over its buildings.
    /// </summary>
    public static long GetAllianceBuildingRecommandOreAmount(object data)
    {
        data = Building(data);
        if (data == null)
        {
            return 0;
        }
        AllianceFortressData fortress = data as AllianceFortressData;
        long allianceId = fortress != null ? fortress.allianceId : ((AllianceTempleData)data).allianceId;
        int count = DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceId).Count;
        if (DBManager.inst.DB_AllianceTemple.GetByAllianceID(allianceId) != null)
        {
            count++;
        }
        return GetAllianceTotalLeftOreAmount(allianceId) / System.Math.Max(count, 1);
    }

    public static long GetAllianceBuildingOreLostSpeed(object data)
    {
        return AllianceWarOreModel.GetBuildingOreLostSpeed(Building(data));
    }

    private static object Building(object data)
    {
        TileData tile = data as TileData;
        if (tile == null)
        {
            return data;
        }
        return tile.AllianceFortressData != null ? (object)tile.AllianceFortressData : tile.AllianceTempleData;
    }
}
