using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Merlin trial battles, keyed by internal id; a group's battles are kept in battle-number order.
/// </summary>
public class ConfigMerlinTrialsMain
{
	private Dictionary<long, MerlinTrialsMainInfo> datas = new Dictionary<long, MerlinTrialsMainInfo> ();
	private Dictionary<long, List<MerlinTrialsMainInfo>> dicByGroup = new Dictionary<long, List<MerlinTrialsMainInfo>> ();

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
		int columnlayer_id = ConfigManager.GetIndex (headers, "layer_id");
		int columnnumber = ConfigManager.GetIndex (headers, "number");
		int columntrial_index = ConfigManager.GetIndex (headers, "trial_index");
		int columnfirst_reward_id = ConfigManager.GetIndex (headers, "first_reward_id");
		int columniap_ids = ConfigManager.GetIndex (headers, "iap_ids");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			MerlinTrialsMainInfo data = new MerlinTrialsMainInfo ();
			if (!long.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null || datas.ContainsKey (data.internalId))
				continue;

			data.trialId = (long)ConfigManager.GetDouble (_attrData, columntrial_id);
			data.layerId = (long)ConfigManager.GetDouble (_attrData, columnlayer_id);
			data.number = (long)ConfigManager.GetDouble (_attrData, columnnumber);
			data.TrialIndex = ConfigManager.GetInt (_attrData, columntrial_index);
			data.firstRewardId = (long)ConfigManager.GetDouble (_attrData, columnfirst_reward_id);
			string[] iapIds = ConfigManager.GetString (_attrData, columniap_ids).Split (new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
			data.IapIdArray = new long[iapIds.Length];
			for (int i = 0; i < iapIds.Length; i++)
				long.TryParse (iapIds [i], out data.IapIdArray [i]);

			datas.Add (data.internalId, data);
			if (!dicByGroup.ContainsKey (data.trialId))
				dicByGroup.Add (data.trialId, new List<MerlinTrialsMainInfo> ());
			dicByGroup [data.trialId].Add (data);
			ConfigManager.inst.AddData ((int)data.internalId, data);
		}
		foreach (List<MerlinTrialsMainInfo> battles in dicByGroup.Values)
			battles.Sort ((a, b) => a.number.CompareTo (b.number));
	}

	// Get the specific battle by the internalid; null when absent
	public MerlinTrialsMainInfo Get(long internalId){
		MerlinTrialsMainInfo data;
		datas.TryGetValue (internalId, out data);
		return data;
	}

	// The group's battle of that number; null when absent
	public MerlinTrialsMainInfo GetByNumber(long groupId, long number){
		List<MerlinTrialsMainInfo> battles = GetAllByGroup (groupId);
		return battles == null ? null : battles.Find (b => b.number == number);
	}

	// The highest battle number of the group; 0 when it has none
	public int GetMaxNumByGroupId(long groupId){
		List<MerlinTrialsMainInfo> battles = GetAllByGroup (groupId);
		return battles == null ? 0 : (int)battles [battles.Count - 1].number;
	}

	// The group's battles in battle-number order; null when it has none
	public List<MerlinTrialsMainInfo> GetAllByGroup(long groupId){
		List<MerlinTrialsMainInfo> battles;
		dicByGroup.TryGetValue (groupId, out battles);
		return battles;
	}

	// The battles of one layer of the group in battle-number order; null when it has none
	public List<MerlinTrialsMainInfo> GetAllByLayerId(long groupId, long layerId){
		List<MerlinTrialsMainInfo> battles = GetAllByGroup (groupId);
		List<MerlinTrialsMainInfo> layer = battles == null ? null : battles.FindAll (b => b.layerId == layerId);
		return layer == null || layer.Count == 0 ? null : layer;
	}
}
