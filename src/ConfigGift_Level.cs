using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Alliance gift levels, keyed by level, each with the gift points it takes in total.
/// </summary>
public class ConfigGift_Level
{
	private Dictionary<int, Gift_LevelInfo> datas = new Dictionary<int, Gift_LevelInfo> ();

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

		int columnlevel = ConfigManager.GetIndex (headers, "level");
		int columntotal_gift_value = ConfigManager.GetIndex (headers, "total_gift_value");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			Gift_LevelInfo data = new Gift_LevelInfo ();
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.Level = ConfigManager.GetInt (_attrData, columnlevel);
			data.Total_Gift_Value = ConfigManager.GetInt (_attrData, columntotal_gift_value);

			if (!datas.ContainsKey (data.Level)) {
				datas.Add (data.Level, data);
				ConfigManager.inst.AddData (data.internalId, data);
			}
		}
	}

	// The highest level whose total the points reach; 0 when none
	public int GetLevelByPoints(int points){
		int level = 0;
		foreach (Gift_LevelInfo data in datas.Values) {
			if (data.Total_Gift_Value <= points && data.Level > level)
				level = data.Level;
		}
		return level;
	}

	// Get the level's data; null when absent
	public Gift_LevelInfo GetDataByLevel(int level){
		Gift_LevelInfo data;
		datas.TryGetValue (level, out data);
		return data;
	}
}
