using DB;

/// <summary>
/// The alliance temples, by temple id; an alliance has one.
/// </summary>
public class DBAllianceTempleTable : DBTable<AllianceTempleData>
{
    public DBAllianceTempleTable() : base("temple_id")
    {
    }

    public AllianceTempleData GetByAllianceID(long allianceId)
    {
        foreach (AllianceTempleData data in Values)
        {
            if (data.allianceId == allianceId)
            {
                return data;
            }
        }
        return null;
    }
}
