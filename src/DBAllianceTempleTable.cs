using DB;

/// <summary>
/// The alliances' temples, keyed by alliance_id (one each).
/// </summary>
public class DBAllianceTempleTable : DBTable<AllianceTempleData>
{
    public DBAllianceTempleTable() : base("alliance_id")
    {
    }

    public AllianceTempleData GetByAllianceID(long allianceId)
    {
        return Get(allianceId);
    }
}
