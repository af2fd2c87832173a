using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game config entries, found by their key (the "id" column).
/// </summary>
public class ConfigGameConfig
{
	private Dictionary<string, GameConfigInfo> datas = new Dictionary<string, GameConfigInfo> ();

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
		int columnvalue = ConfigManager.GetIndex (headers, "value");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			GameConfigInfo data = new GameConfigInfo ();
			if (!int.TryParse (key.ToString (), out data.InternalID))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.ID = ConfigManager.GetString (_attrData, columnid);
			data.ValueString = ConfigManager.GetString (_attrData, columnvalue);

			if (!datas.ContainsKey (data.ID)) {
				datas.Add (data.ID, data);
				ConfigManager.inst.AddData (data.InternalID, data);
			}
		}
	}

	// Get the entry by its key; null when absent
	public GameConfigInfo GetData(string key){
		GameConfigInfo data;
		datas.TryGetValue (key, out data);
		return data;
	}

	// The entry's value as a number; the default when absent or not a number
	public long GetLongValue(string key, long defaultValue){
		return (long)GetDoubleValue (key, defaultValue);
	}

	public double GetDoubleValue(string key, double defaultValue){
		GameConfigInfo data = GetData (key);
		double value;
		if (data == null || !double.TryParse (data.ValueString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
			return defaultValue;
		return value;
	}

	// The entry's value as text; the default when absent
	public string GetStringValue(string key, string defaultValue){
		GameConfigInfo data = GetData (key);
		return data != null ? data.ValueString : defaultValue;
	}
}
