using System.Collections.Generic;
using DB;

/// <summary>
/// The alliances' fortresses, keyed by fortress_id (an alliance has several).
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
