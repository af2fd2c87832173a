/*
 * Reads the properties table into definitions reached three ways: by internal id, by full id text,
 * and from a short key to a full id. The first row wins in each map. To resolve a server short
 * key, call GetIDByShortKey and then pass the result to this[string].
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// The benefit properties, by internal id or by full id; the server names them by their short
/// key. The "format" column reads "percent" for percent values.
/// </summary>
public class ConfigProperties
{
    private Dictionary<long, PropertyDefinition> datas = new Dictionary<long, PropertyDefinition>();
    private Dictionary<string, PropertyDefinition> dicById = new Dictionary<string, PropertyDefinition>();
    private Dictionary<string, string> idByShortKey = new Dictionary<string, string>();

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
        int columnshort_key = ConfigManager.GetIndex(headers, "short_key");
        int columnloc_name_id = ConfigManager.GetIndex(headers, "loc_name_id");
        int columnpriority = ConfigManager.GetIndex(headers, "priority");
        int columnformat = ConfigManager.GetIndex(headers, "format");
        // This removes the headers from the caller's hashtable.
        _res.Remove("headers");
        foreach (object key in _res.Keys)
        {
            int internalId;
            ArrayList row = _res[key] as ArrayList;
            if (!int.TryParse(key.ToString(), out internalId) || row == null || datas.ContainsKey(internalId))
            {
                continue;
            }
            PropertyDefinition data = new PropertyDefinition();
            data.Name = ScriptLocalization.Get(ConfigManager.GetString(row, columnloc_name_id), true);
            data.Priority = ConfigManager.GetInt(row, columnpriority);
            // Only the exact text "percent" selects Percent. "Percent", a blank cell or a missing
            // column all give Value.
            data.Format = ConfigManager.GetString(row, columnformat) == "percent" ? PropertyDefinition.FormatType.Percent : PropertyDefinition.FormatType.Value;
            datas.Add(internalId, data);
            string id = ConfigManager.GetString(row, columnid);
            // TryAdd keeps the first row for each full id. If the id column is missing, every row
            // has id "", and only the first row registers.
            dicById.TryAdd(id, data);
            string shortKey = ConfigManager.GetString(row, columnshort_key);
            if (shortKey != string.Empty)
            {
                // A short key maps to a full id, not to a row. If two rows share the full id "x"
                // with short keys "a" and "b", both keys lead to the first row's definition.
                idByShortKey.TryAdd(shortKey, id);
            }
            ConfigManager.inst.AddData(internalId, data);
        }
    }

    /// <summary>
    /// Returns null for an unknown internal id.
    /// </summary>
    public PropertyDefinition this[long internalId]
    {
        get
        {
            PropertyDefinition data;
            datas.TryGetValue(internalId, out data);
            return data;
        }
    }

    /// <summary>
    /// The property of a full id; null when absent.
    /// </summary>
    public PropertyDefinition this[string id]
    {
        get
        {
            PropertyDefinition data;
            // A null id throws ArgumentNullException from the dictionary instead of returning
            // null.
            dicById.TryGetValue(id, out data);
            return data;
        }
    }

    /// <summary>
    /// The full id of a short key; "" when unknown.
    /// </summary>
    public string GetIDByShortKey(string shortKey)
    {
        string id;
        return idByShortKey.TryGetValue(shortKey, out id) ? id : string.Empty;
    }
}
