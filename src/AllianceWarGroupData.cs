using System.Collections;
using DB;

/// <summary>
/// An alliance of the player's alliance war group and the ore it has left.
/// </summary>
public class AllianceWarGroupData
{
    public long alliance_id;
    public string alliance_name;
    public long ore;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "alliance_id", ref alliance_id);
        DatabaseTools.UpdateData(data, "alliance_name", ref alliance_name);
        DatabaseTools.UpdateData(data, "ore", ref ore);
    }
}
