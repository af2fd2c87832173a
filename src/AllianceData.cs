/*
 * Reads one alliance row from a server hashtable into four fields, taking each field's value
 * through DatabaseTools.UpdateData under its key, so the "name" key fills allianceName.
 */
using System.Collections;
using DB;

/// <summary>
/// An alliance row.
/// </summary>
public class AllianceData : IDBRow
{
    public long allianceId;
    public long giftPoints;
    public long creatorId;
    public string allianceName;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
        DatabaseTools.UpdateData(data, "gift_points", ref giftPoints);
        DatabaseTools.UpdateData(data, "creator_id", ref creatorId);
        DatabaseTools.UpdateData(data, "name", ref allianceName);
    }
}
