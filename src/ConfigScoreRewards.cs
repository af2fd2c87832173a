using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A score reward table, listed in the order of the rows' internal ids.
/// </summary>
public class ConfigScoreRewards
{
	private Dictionary<int, ScoreRewardInfo> datas = new Dictionary<int, ScoreRewardInfo> ();

	public List<ScoreRewardInfo> RewardInfoList = new List<ScoreRewardInfo> ();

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
		int columnscore_req = ConfigManager.GetIndex (headers, "score_req");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			ScoreRewardInfo data = new ScoreRewardInfo ();
			if (!int.TryParse (key.ToString (), out data.InternalID))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			data.ID = ConfigManager.GetString (_attrData, columnid);
			data.ScoreReq = (long)ConfigManager.GetDouble (_attrData, columnscore_req);

			if (!datas.ContainsKey (data.InternalID)) {
				datas.Add (data.InternalID, data);
				RewardInfoList.Add (data);
				ConfigManager.inst.AddData (data.InternalID, data);
			}
		}
		RewardInfoList.Sort ((a, b) => a.InternalID.CompareTo (b.InternalID));
	}
}
