using System.Collections.Generic;
using DB;

/// <summary>
/// The alliance fortresses, by fortress id.
/// </summary>
public class DBAllianceFortressTable : DBTable<AllianceFortressData>
{
    public DBAllianceFortressTable() : base("fortress_id")
    {
    }

    public List<AllianceFortressData> GetByAllianceId(long allianceId)
    {
        List<AllianceFortressData> result = new List<AllianceFortressData>();
        foreach (AllianceFortressData data in Values)
        {
            if (data.allianceId == allianceId)
            {
                result.Add(data);
            }
        }
        return result;
    }
}
