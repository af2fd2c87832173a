/*
 * Reads the gift type table into records keyed by internal id, each holding its id text and gift
 * points. The first row for each id is kept and registered with ConfigManager, and GetData returns
 * null for an unknown id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Alliance gift types, keyed by internal id.
/// </summary>
public class ConfigGift_Type
{
	private Dictionary<int, Gift_TypeInfo> datas = new Dictionary<int, Gift_TypeInfo> ();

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
		int columngift_points = ConfigManager.GetIndex (headers, "gift_points");

		// This removes the headers from the caller's hashtable, so the same table cannot be built
		// twice.
		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			Gift_TypeInfo data = new Gift_TypeInfo ();
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.ID = ConfigManager.GetString (_attrData, columnid);
			// GetInt truncates, so a cell of "12.9" gives 12 points and a blank or missing cell
			// gives 0.
			data.Gift_Points = ConfigManager.GetInt (_attrData, columngift_points);

			// Keys such as "3" and "03" parse to the same id. Whichever comes first in the
			// hashtable's unfixed order is kept.
			if (!datas.ContainsKey (data.internalId)) {
				datas.Add (data.internalId, data);
				ConfigManager.inst.AddData (data.internalId, data);
			}
		}
	}

	// Get the specific item by the internalid; null when absent
	public Gift_TypeInfo GetData(int internalId){
		Gift_TypeInfo data;
		datas.TryGetValue (internalId, out data);
		return data;
	}
}
