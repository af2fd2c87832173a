using DB;

/// <summary>
/// Sums over an alliance's war buildings.
/// </summary>
public static class AllianceBuildUtils
{
    /// <summary>
    /// The ore left in all of the alliance's fortresses and its temple.
    /// </summary>
    public static long GetAllianceTotalLeftOreAmount(long allianceId)
    {
        long total = 0;
        foreach (AllianceFortressData fortress in DBManager.inst.DB_AllianceFortress.Values)
        {
            if (fortress.allianceId == allianceId)
            {
                total += fortress.AcOre;
            }
        }
        AllianceTempleData temple = DBManager.inst.DB_AllianceTemple.Get(allianceId);
        if (temple != null)
        {
            total += temple.AcOre;
        }
        return total;
    }
}
