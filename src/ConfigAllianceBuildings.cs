/*
 * Turns the building table into records kept sorted by internal id. BuildDB finds the build_name
 * and type columns from the headers, then reads each row with an integer key. It keeps the first
 * record for each id and registers it with ConfigManager. GetTotalBuildings filters that sorted
 * set by type.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Alliance buildings, in internal id order.
/// </summary>
public class ConfigAllianceBuildings
{
	private SortedDictionary<int, AllianceBuildingStaticInfo> datas = new SortedDictionary<int, AllianceBuildingStaticInfo> ();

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

		// A missing column gives -1, so every row reads build_name as "" and type as 0.
		int columnbuild_name = ConfigManager.GetIndex (headers, "build_name");
		int columntype = ConfigManager.GetIndex (headers, "type");

		// This removes "headers" from the caller's hashtable itself, so a second BuildDB on the
		// same table fails the headers check above.
		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			AllianceBuildingStaticInfo data = new AllianceBuildingStaticInfo ();
			// Keys that are not integers are skipped.
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.BuildName = ConfigManager.GetString (_attrData, columnbuild_name);
			data.type = ConfigManager.GetInt (_attrData, columntype);

			// Distinct keys such as "1" and "01" both parse to 1. The first one in the hashtable's
			// unfixed order wins, and the rest are dropped.
			if (!datas.ContainsKey (data.internalId)) {
				datas.Add (data.internalId, data);
				ConfigManager.inst.AddData (data.internalId, data);
			}
		}
	}

	// The buildings of one type (category), in internal id order
	public List<AllianceBuildingStaticInfo> GetTotalBuildings(int category){
		List<AllianceBuildingStaticInfo> result = new List<AllianceBuildingStaticInfo> ();
		foreach (AllianceBuildingStaticInfo data in datas.Values) {
			if (data.type == category)
				result.Add (data);
		}
		return result;
	}
}
