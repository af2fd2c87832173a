using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The wonder towers of every kingdom, kept by kingdom and tower id; a row given again updates
/// the tower kept.
/// </summary>
public class DBWonderTowerTable
{
    private Dictionary<string, WonderTowerData> datas = new Dictionary<string, WonderTowerData>();

    public WonderTowerData Get(long towerId, long worldId)
    {
        WonderTowerData data;
        datas.TryGetValue(worldId + ":" + towerId, out data);
        return data;
    }

    public Action UpdateDatas(ArrayList rows)
    {
        foreach (object row in rows)
        {
            Hashtable source = row as Hashtable;
            long worldId = 0, towerId = 0;
            DatabaseTools.UpdateData(source, "world_id", ref worldId);
            DatabaseTools.UpdateData(source, "tower_id", ref towerId);
            WonderTowerData data = Get(towerId, worldId);
            if (data == null)
            {
                data = new WonderTowerData();
                datas.Add(worldId + ":" + towerId, data);
            }
            data.Decode(source);
        }
        return () => { };
    }
}
