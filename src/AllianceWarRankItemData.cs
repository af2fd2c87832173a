using System.Collections;
using DB;

/// <summary>
/// One alliance of the alliance war's score rank, with the ore it holds.
/// </summary>
public class AllianceWarRankItemData
{
    public long AllianceId;
    public string AllianceName;
    public long Kingdom;
    public long AllianceSymbole;
    public long Score;
    public long Ore;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "alliance_id", ref AllianceId);
        DatabaseTools.UpdateData(data, "alliance_name", ref AllianceName);
        DatabaseTools.UpdateData(data, "kingdom", ref Kingdom);
        DatabaseTools.UpdateData(data, "alliance_symbol", ref AllianceSymbole);
        DatabaseTools.UpdateData(data, "score", ref Score);
        DatabaseTools.UpdateData(data, "ore", ref Ore);
    }
}
