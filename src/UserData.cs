/*
 * Decodes a user row into its fields. A key missing from the row, or one not readable as a number,
 * leaves its field as it was, so a partial row updates only the fields it carries.
 */
using System.Collections;
using DB;

/// <summary>
/// The player's user row.
/// </summary>
public class UserData : IDBRow
{
    public long uid;
    public long allianceId;
    public long AcAllianceId;
    public long world_id;
    public long MerlinCoin;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
        DatabaseTools.UpdateData(data, "ac_alliance_id", ref AcAllianceId);
        DatabaseTools.UpdateData(data, "world_id", ref world_id);
        DatabaseTools.UpdateData(data, "merlin_coin", ref MerlinCoin);
    }
}
