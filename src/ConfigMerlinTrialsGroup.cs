using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Merlin trial groups, found by internal id or by text id; the "days" column lists the days of
/// the week (0 Sunday to 6 Saturday) a group runs on.
/// </summary>
public class ConfigMerlinTrialsGroup
{
	private Dictionary<long, MerlinTrialsGroupInfo> datas = new Dictionary<long, MerlinTrialsGroupInfo> ();
	private Dictionary<string, MerlinTrialsGroupInfo> dicById = new Dictionary<string, MerlinTrialsGroupInfo> ();
	private Dictionary<long, List<long>> groupsByDay = new Dictionary<long, List<long>> ();
	private Dictionary<long, int> firstDayByGroup = new Dictionary<long, int> ();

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
		int columnimage = ConfigManager.GetIndex (headers, "image");
		int columneffect = ConfigManager.GetIndex (headers, "effect");
		int columndetail_effect = ConfigManager.GetIndex (headers, "detail_effect");
		int columnbackground_color = ConfigManager.GetIndex (headers, "background_color");
		int columnstronghold_level_min = ConfigManager.GetIndex (headers, "stronghold_level_min");
		int columndays = ConfigManager.GetIndex (headers, "days");

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			MerlinTrialsGroupInfo data = new MerlinTrialsGroupInfo ();
			if (!long.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null || datas.ContainsKey (data.internalId))
				continue;

			data.id = ConfigManager.GetString (_attrData, columnid);
			data.LocName = ScriptLocalization.Get (ConfigManager.GetString (_attrData, columnloc_name_id), true);
			data.ImagePath = ConfigManager.GetString (_attrData, columnimage);
			data.EffectPath = ConfigManager.GetString (_attrData, columneffect);
			data.DetailEffectPath = ConfigManager.GetString (_attrData, columndetail_effect);
			data.backgroundColor = ConfigManager.GetString (_attrData, columnbackground_color);
			data.stronghold_level_min = ConfigManager.GetInt (_attrData, columnstronghold_level_min);

			datas.Add (data.internalId, data);
			if (!dicById.ContainsKey (data.id))
				dicById.Add (data.id, data);
			foreach (string day in ConfigManager.GetString (_attrData, columndays).Split (',')) {
				int dayOfWeek;
				if (!int.TryParse (day, out dayOfWeek))
					continue;
				if (!groupsByDay.ContainsKey (dayOfWeek))
					groupsByDay.Add (dayOfWeek, new List<long> ());
				groupsByDay [dayOfWeek].Add (data.internalId);
				if (!firstDayByGroup.ContainsKey (data.internalId))
					firstDayByGroup.Add (data.internalId, dayOfWeek);
			}
			ConfigManager.inst.AddData ((int)data.internalId, data);
		}
	}

	// Get the specific group by the internalid; null when absent
	public MerlinTrialsGroupInfo Get(long internalId){
		MerlinTrialsGroupInfo data;
		datas.TryGetValue (internalId, out data);
		return data;
	}

	// Get the specific group by its text id; null when absent
	public MerlinTrialsGroupInfo Get(string id){
		MerlinTrialsGroupInfo data;
		dicById.TryGetValue (id, out data);
		return data;
	}

	// The groups that run on that day; empty when none
	public List<long> Day2Group(long day){
		List<long> groups;
		return groupsByDay.TryGetValue (day, out groups) ? groups : new List<long> ();
	}

	// The first day the group runs on; -1 when it runs on none
	public int Group2Day(long groupId){
		int day;
		return firstDayByGroup.TryGetValue (groupId, out day) ? day : -1;
	}
}
