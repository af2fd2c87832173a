using System.Collections;
using DB;

/// <summary>
/// One of the four towers around a kingdom's wonder (DB table "wonder_tower", found by tower_id
/// and world_id); it has the wonder's fields.
/// </summary>
public class WonderTowerData : WonderData
{
    public long TowerId;

    public override void Decode(Hashtable data)
    {
        base.Decode(data);
        DatabaseTools.UpdateData(data, "tower_id", ref TowerId);
    }
}
