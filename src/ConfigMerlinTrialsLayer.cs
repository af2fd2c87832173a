using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Merlin trial layers, keyed by internal id and by their group and level.
/// </summary>
public class ConfigMerlinTrialsLayer
{
	private Dictionary<long, MerlinTrialsLayerInfo> datas = new Dictionary<long, MerlinTrialsLayerInfo> ();
	private Dictionary<(long, int), long> idByGroupLevel = new Dictionary<(long, int), long> ();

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

		int columntrial_id = ConfigManager.GetIndex (headers, "trial_id");
		int columnlevel = ConfigManager.GetIndex (headers, "level");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			long internalId;
			if (!long.TryParse (key.ToString (), out internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null || datas.ContainsKey (internalId))
				continue;

			MerlinTrialsLayerInfo data = new MerlinTrialsLayerInfo ();
			data.level = ConfigManager.GetInt (_attrData, columnlevel);
			datas.Add (internalId, data);
			idByGroupLevel.TryAdd (((long)ConfigManager.GetDouble (_attrData, columntrial_id), data.level), internalId);
			ConfigManager.inst.AddData ((int)internalId, data);
		}
	}

	// Get the specific layer by the internalid; null when absent
	public MerlinTrialsLayerInfo Get(long internalId){
		MerlinTrialsLayerInfo data;
		datas.TryGetValue (internalId, out data);
		return data;
	}

	// The internal id of the group's layer of that level; 0 when absent
	public long GetLayerId(long groupId, int level){
		long id;
		idByGroupLevel.TryGetValue ((groupId, level), out id);
		return id;
	}
}
