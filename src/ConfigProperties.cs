using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Benefit properties, keyed by internal id (the benefit id of the other tables).
/// </summary>
public class ConfigProperties
{
	private Dictionary<long, PropertyDefinition> datas = new Dictionary<long, PropertyDefinition> ();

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

		int columnloc_name_id = ConfigManager.GetIndex (headers, "loc_name_id");
		int columnpriority = ConfigManager.GetIndex (headers, "priority");
		int columnformat = ConfigManager.GetIndex (headers, "format");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			int internalId;
			PropertyDefinition data = new PropertyDefinition ();
			if (!int.TryParse (key.ToString (), out internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.Name = ScriptLocalization.Get (ConfigManager.GetString (_attrData, columnloc_name_id), true);
			data.Priority = ConfigManager.GetInt (_attrData, columnpriority);
			Enum.TryParse (ConfigManager.GetString (_attrData, columnformat), true, out data.Format);

			if (!datas.ContainsKey (internalId)) {
				datas.Add (internalId, data);
				ConfigManager.inst.AddData (internalId, data);
			}
		}
	}

	// The property of that internal id; null when absent
	public PropertyDefinition this[long internalId] {
		get {
			PropertyDefinition data;
			datas.TryGetValue (internalId, out data);
			return data;
		}
	}
}
