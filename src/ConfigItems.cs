/*
 * Reads the item table into records keyed by internal id, each holding its id text and
 * localization name id. The first row for each id is kept and registered with ConfigManager, and
 * GetItem returns null for an unknown id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Items, keyed by internal id.
/// </summary>
public class ConfigItems
{
	private Dictionary<long, ItemStaticInfo> datas = new Dictionary<long, ItemStaticInfo> ();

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
		int columnloc_name_id = ConfigManager.GetIndex (headers, "loc_name_id");

		// This removes the headers from the caller's hashtable, so a repeated BuildDB on it stops
		// at the headers check.
		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			ItemStaticInfo data = new ItemStaticInfo ();
			// The id is parsed as an int but stored under a long key, so a row keyed "5" is found
			// by GetItem(5).
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.ID = ConfigManager.GetString (_attrData, columnid);
			// A missing loc_name_id column leaves Loc_Name_Id as "" on every row.
			data.Loc_Name_Id = ConfigManager.GetString (_attrData, columnloc_name_id);

			if (!datas.ContainsKey (data.internalId)) {
				datas.Add (data.internalId, data);
				ConfigManager.inst.AddData (data.internalId, data);
			}
		}
	}

	// Get the specific item by the internalid; null when absent
	public ItemStaticInfo GetItem(long internalId){
		ItemStaticInfo data;
		datas.TryGetValue (internalId, out data);
		return data;
	}
}
