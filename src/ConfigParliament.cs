/*
 * Reads the parliament table into posts keyed by the text of their id column, each holding a
 * localized name. The dictionary uses the id text, but ConfigManager gets each post under its
 * numeric row key, and the two may differ.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// The council posts, found by their post number as text (the "id" column).
/// </summary>
public class ConfigParliament
{
    private Dictionary<string, ParliamentInfo> datas = new Dictionary<string, ParliamentInfo>();

    public void BuildDB(object res)
    {
        Hashtable _res = res as Hashtable;
        ArrayList headers = _res == null ? null : _res["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("The Config({0}) load error ; res or its headers missing", GetType());
            return;
        }
        int columnid = ConfigManager.GetIndex(headers, "id");
        int columnloc_name_id = ConfigManager.GetIndex(headers, "loc_name_id");
        // This removes the headers from the caller's hashtable.
        _res.Remove("headers");
        foreach (object key in _res.Keys)
        {
            int internalId;
            ArrayList row = _res[key] as ArrayList;
            if (!int.TryParse(key.ToString(), out internalId) || row == null)
            {
                continue;
            }
            // If the id column is missing, every row has id "", so only the first row in the
            // hashtable's order is kept.
            string id = ConfigManager.GetString(row, columnid);
            // Duplicates are judged by id text, so two rows with the same id and different row
            // keys keep only the first.
            if (!datas.ContainsKey(id))
            {
                ParliamentInfo data = new ParliamentInfo();
                data.Name = ScriptLocalization.Get(ConfigManager.GetString(row, columnloc_name_id), true);
                datas.Add(id, data);
                ConfigManager.inst.AddData(internalId, data);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public ParliamentInfo Get(string id)
    {
        ParliamentInfo data;
        datas.TryGetValue(id, out data);
        return data;
    }
}
