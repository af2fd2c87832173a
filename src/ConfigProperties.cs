using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// The benefit properties, by internal id. The "format" column reads "percent" for percent values.
/// </summary>
public class ConfigProperties
{
    private Dictionary<long, PropertyDefinition> datas = new Dictionary<long, PropertyDefinition>();

    public void BuildDB(object res)
    {
        Hashtable _res = res as Hashtable;
        ArrayList headers = _res == null ? null : _res["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("The Config({0}) load error ; res or its headers missing", GetType());
            return;
        }
        int columnloc_name_id = ConfigManager.GetIndex(headers, "loc_name_id");
        int columnpriority = ConfigManager.GetIndex(headers, "priority");
        int columnformat = ConfigManager.GetIndex(headers, "format");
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
            data.Format = ConfigManager.GetString(row, columnformat) == "percent" ? PropertyDefinition.FormatType.Percent : PropertyDefinition.FormatType.Value;
            datas.Add(internalId, data);
            ConfigManager.inst.AddData(internalId, data);
        }
    }

    public PropertyDefinition this[long internalId]
    {
        get
        {
            PropertyDefinition data;
            datas.TryGetValue(internalId, out data);
            return data;
        }
    }
}
