using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Benefit properties, found by their full id; the server names them by their short key.
/// </summary>
public class ConfigProperties
{
	private Dictionary<string, PropertyDefinition> dicById = new Dictionary<string, PropertyDefinition> ();
	private Dictionary<string, string> idByShortKey = new Dictionary<string, string> ();

	public void BuildDB(object res)
	{
		Hashtable _res = (res as Hashtable);
		if (_res == null) {
			D.error ("The Config({0}) load error ; res is not a hashtable or not exsit", this.GetType ());
			return;
		}

		ArrayList headers = _res ["headers"] as ArrayList;
		if (headers == null) {
			D.error ("The Config({0}) load error ; headers is not a hashtable or not exsit", this.GetType ());
			return;
		}

		int columnid = ConfigManager.GetIndex (headers, "id");
		int columnshort_key = ConfigManager.GetIndex (headers, "short_key");
		int columnloc_name_id = ConfigManager.GetIndex (headers, "loc_name_id");
		int columnpriority = ConfigManager.GetIndex (headers, "priority");
		int columnformat = ConfigManager.GetIndex (headers, "format");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			int internalId;
			if (!int.TryParse (key.ToString (), out internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			string id = ConfigManager.GetString (_attrData, columnid);
			if (_attrData == null || dicById.ContainsKey (id))
				continue;

			PropertyDefinition data = new PropertyDefinition ();
			data.Name = ScriptLocalization.Get (ConfigManager.GetString (_attrData, columnloc_name_id), true);
			data.Priority = ConfigManager.GetInt (_attrData, columnpriority);
			Enum.TryParse (ConfigManager.GetString (_attrData, columnformat), true, out data.Format);

			dicById.Add (id, data);
			string shortKey = ConfigManager.GetString (_attrData, columnshort_key);
			if (shortKey != string.Empty)
				idByShortKey.TryAdd (shortKey, id);
			ConfigManager.inst.AddData (internalId, data);
		}
	}

	// Get the property by its full id; null when absent
	public PropertyDefinition this[string id]{
		get{
			PropertyDefinition data;
			dicById.TryGetValue (id, out data);
			return data;
		}
	}

	// The full id of a short key; "" when unknown
	public string GetIDByShortKey(string shortKey){
		string id;
		return idByShortKey.TryGetValue (shortKey, out id) ? id : string.Empty;
	}
}
