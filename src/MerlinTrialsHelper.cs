/*
 * Keeps the client-side state of Merlin trials as a single shared instance: per-day group
 * progress, completed groups, claimed chests and the mystery shop data. Decode fills this state
 * from server status and combat responses, and UpdateChestData fills the chest claims. Query
 * methods combine that state with the ConfigManager battle, layer and group tables to work out the
 * current battle, monster status and chest status. Until a response has been decoded, the lists
 * are empty and most getters return 0, false or the first battle. Decode and UpdateDailyData raise
 * onMerlinTrialsDataChanged so views can refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class MerlinTrialsHelper
{
	public const int MAX_DAY = 7;

	private static readonly MerlinTrialsHelper _instance = new MerlinTrialsHelper();

	/// <summary>
	/// Flat list with one entry per group per day, appended day by day in the order of the decoded
	/// "daily" array. Positional getters take a position in this list, which is not a group id.
	/// </summary>
	public readonly List<MerlinDailyInfo> _dailyInfos = new List<MerlinDailyInfo>();

	public Action onMerlinTrialsDataChanged;

	/// <summary>
	/// Maps a group id to the battle ids the server reports as already rewarded. UpdateChestData
	/// replaces each group's list as a whole.
	/// </summary>
	private readonly Dictionary<long, List<int>> _cliamedChestDic = new Dictionary<long, List<int>>();

	/// <summary>
	/// A group with no key here reads as not complete. Decode recomputes the flag and
	/// SetGroupComplete forces it true.
	/// </summary>
	private readonly Dictionary<long, bool> _groupCompleteDict = new Dictionary<long, bool>();

	/// <summary>
	/// Raw "shop" table from the last decoded response; it stays null until a response carries
	/// "shop".
	/// </summary>
	private Hashtable _mysteryShopInfo;

	/// <summary>
	/// Server-sent day value; IsOpenDay uses it to look up which groups are open.
	/// </summary>
	public long Day { get; private set; }

	public long Deadline { get; private set; }

	public static MerlinTrialsHelper inst => _instance;

	public event Action<long> onGroupComplete;

	private MerlinTrialsHelper()
	{
	}

	public void CheckIn()
	{
		// The date is formatted as the current culture's short date, and IsTodayCheckedIn formats
		// it the same way, so only string equality is compared.
		string today = DateTime.Now.ToString("d");
		PlayerPrefsEx.SetStringByUid("merlin_check_in", today);
	}

	public bool IsTodayCheckedIn()
	{
		string checkInDay = PlayerPrefsEx.GetStringByUid("merlin_check_in");
		string today = DateTime.Now.ToString("d");
		return checkInDay.Equals(today);
	}

	/// <summary>
	/// An int argument binds to this positional overload, while a long binds to the group-id lookup
	/// below. Out-of-range positions give 0.
	/// </summary>
	public long GetCompleteNumbers(int index)
	{
		if (_dailyInfos == null || index >= _dailyInfos.Count || index < 0)
		{
			return 0L;
		}
		return _dailyInfos[index].number;
	}

	public long GetCompleteNumbers(long group)
	{
		if (_dailyInfos == null || group < 0)
		{
			return 0L;
		}
		// Find returns the first matching entry, so a group listed on several days reports its
		// first day's count.
		MerlinDailyInfo merlinDailyInfo = _dailyInfos.Find((MerlinDailyInfo i) => i.groupId == group);
		if (merlinDailyInfo == null)
		{
			return 0L;
		}
		return merlinDailyInfo.number;
	}

	public long GetCompleteRank(int index)
	{
		if (_dailyInfos == null || index >= _dailyInfos.Count || index < 0)
		{
			return 0L;
		}
		return _dailyInfos[index].rank;
	}

	public bool IsGroupComplete(long groupId)
	{
		if (_groupCompleteDict.ContainsKey(groupId))
		{
			return _groupCompleteDict[groupId];
		}
		return false;
	}

	public int GroupId2Index(long groupId)
	{
		return _dailyInfos.FindIndex((MerlinDailyInfo i) => i.groupId == groupId);
	}

	/// <summary>
	/// Only the flag and the event are changed here; the next Decode overwrites the flag from the
	/// completed numbers.
	/// </summary>
	public void SetGroupComplete(long groupId)
	{
		_groupCompleteDict[groupId] = true;
		if (this.onGroupComplete != null)
		{
			this.onGroupComplete(groupId);
		}
	}

	public int GetTotalBattleCount(long groupId)
	{
		List<MerlinTrialsMainInfo> allByGroup = ConfigManager.inst.DB_MerlinTrialsMain.GetAllByGroup(groupId);
		if (allByGroup == null)
		{
			return 0;
		}
		return allByGroup.Count;
	}

	/// <summary>
	/// Expects battleId to exist in config and relies on the layer list's order, taking its last
	/// element as the final battle.
	/// </summary>
	public bool IsLastBattleOfLevel(long battleId)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
		List<MerlinTrialsMainInfo> allByLayerId = ConfigManager.inst.DB_MerlinTrialsMain.GetAllByLayerId(merlinTrialsMainInfo.trialId, merlinTrialsMainInfo.layerId);
		return allByLayerId[allByLayerId.Count - 1].internalId == battleId;
	}

	public bool IsLastBattleOfGroup(long battleId)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
		List<MerlinTrialsMainInfo> allByGroup = ConfigManager.inst.DB_MerlinTrialsMain.GetAllByGroup(merlinTrialsMainInfo.trialId);
		return allByGroup[allByGroup.Count - 1].internalId == battleId;
	}

	/// <summary>
	/// The completed count is used as the index of the next battle. For example, with 3 of 10 done
	/// it returns allByGroup[3], the fourth battle. Counts of 0 or less return the first battle,
	/// and counts of 10 or more clamp to the last. It logs an error and returns null when the group
	/// has no config.
	/// </summary>
	public MerlinTrialsMainInfo LatestAvaliableTrialConfig(long group)
	{
		long completeNumbers = GetCompleteNumbers(group);
		List<MerlinTrialsMainInfo> allByGroup = ConfigManager.inst.DB_MerlinTrialsMain.GetAllByGroup(group);
		if (allByGroup == null || allByGroup.Count == 0)
		{
			D.error("MerlinTrials cannot find MerlinTrialsMain by groupId {0}", group);
			return null;
		}
		if (completeNumbers <= 0)
		{
			return allByGroup[0];
		}
		if (completeNumbers >= allByGroup.Count)
		{
			return allByGroup[allByGroup.Count - 1];
		}
		return allByGroup[(int)completeNumbers];
	}

	/// <summary>
	/// Picks the furthest battle the player may choose within a level. Example: if the layer ends
	/// at number 8 and the latest available battle is number 5, it returns number 5. If the latest
	/// is number 12, it returns the layer's last battle, number 8.
	/// </summary>
	public MerlinTrialsMainInfo MaxAvaliableTrialConfig(long group, int level)
	{
		long layerId = ConfigManager.inst.DB_MerlinTrialsLayer.GetLayerId(group, level);
		List<MerlinTrialsMainInfo> allByLayerId = ConfigManager.inst.DB_MerlinTrialsMain.GetAllByLayerId(group, layerId);
		MerlinTrialsMainInfo merlinTrialsMainInfo = LatestAvaliableTrialConfig(group);
		if (allByLayerId[allByLayerId.Count - 1].number > merlinTrialsMainInfo.number)
		{
			return merlinTrialsMainInfo;
		}
		return allByLayerId[allByLayerId.Count - 1];
	}

	public MerlinTrialsLayerInfo LatestLevelConfig(long group)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = LatestAvaliableTrialConfig(group);
		return ConfigManager.inst.DB_MerlinTrialsLayer.Get(merlinTrialsMainInfo.layerId);
	}

	/// <summary>
	/// Only raises the stored count, never lowers it, and only for the first entry of the battle's
	/// group. It raises no change event.
	/// </summary>
	public void UpdateLastNumber(long battleId)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
		if (merlinTrialsMainInfo == null)
		{
			return;
		}
		MerlinTrialsGroupInfo merlinTrialsGroupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(merlinTrialsMainInfo.trialId);
		if (merlinTrialsGroupInfo != null)
		{
			int index = _dailyInfos.FindIndex((MerlinDailyInfo i) => i.groupId == merlinTrialsGroupInfo.internalId);
			if (_dailyInfos != null && index < _dailyInfos.Count && index >= 0 && merlinTrialsMainInfo.number > _dailyInfos[index].number)
			{
				_dailyInfos[index].number = merlinTrialsMainInfo.number;
			}
		}
	}

	public bool IsRewardable(int day)
	{
		if (_dailyInfos == null || day >= _dailyInfos.Count || day < 0)
		{
			return false;
		}
		return _dailyInfos[day].rewardable != 0;
	}

	public bool IsOpenDay(long battleId)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
		if (merlinTrialsMainInfo == null)
		{
			return false;
		}
		// The battle counts as open when the config maps the current Day to a list of groups that
		// contains the battle's group.
		List<long> values = ConfigManager.inst.DB_MerlinTrialsGroup.Day2Group(Day);
		return values.Contains(merlinTrialsMainInfo.trialId);
	}

	public string GetDayString(int day)
	{
		// Values 1 to 6 map to Monday through Saturday; any other value, including 0 and 7, yields
		// Sunday.
		return day switch
		{
			1 => Utils.XLAT("id_monday"), 
			2 => Utils.XLAT("id_tuesday"), 
			3 => Utils.XLAT("id_wednesday"), 
			4 => Utils.XLAT("id_thursday"), 
			5 => Utils.XLAT("id_friday"), 
			6 => Utils.XLAT("id_saturday"), 
			_ => Utils.XLAT("id_sunday"), 
		};
	}

	/// <summary>
	/// Compares the battle's number with the latest available battle. Because that lookup clamps to
	/// the last battle once everything is done, an equal number is ambiguous. The group-complete
	/// check resolves it: with all 10 of 10 done, battle 10 shows as defeated instead of
	/// attackable.
	/// </summary>
	public MerlinMonsterStatus GetMonsterStatus(long battleId)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
		MerlinTrialsMainInfo latestTrialConfig = LatestAvaliableTrialConfig(merlinTrialsMainInfo.trialId);
		if (merlinTrialsMainInfo.number < latestTrialConfig.number)
		{
			return MerlinMonsterStatus.defeated;
		}
		if (merlinTrialsMainInfo.number > latestTrialConfig.number)
		{
			return MerlinMonsterStatus.locked;
		}
		if (IsGroupComplete(merlinTrialsMainInfo.trialId))
		{
			return MerlinMonsterStatus.defeated;
		}
		return MerlinMonsterStatus.can_attack;
	}

	public bool HasUnclaimedChest(long groupId, int level)
	{
		long layerId = ConfigManager.inst.DB_MerlinTrialsLayer.GetLayerId(groupId, level);
		List<MerlinTrialsMainInfo> allByLayerId = ConfigManager.inst.DB_MerlinTrialsMain.GetAllByLayerId(groupId, layerId);
		if (allByLayerId == null)
		{
			return false;
		}
		List<MerlinTrialsMainInfo>.Enumerator enumerator = allByLayerId.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (GetChestStatus(enumerator.Current.internalId) == MerlinChestStatus.can_claim)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The range is inclusive and stops at the first level that has a claimable chest.
	/// </summary>
	public bool HasUnclaimedChest(long groupId, int fromLevel, int toLevel)
	{
		bool hasUnclaimedChest = false;
		for (int i = fromLevel; i <= toLevel; i++)
		{
			hasUnclaimedChest |= HasUnclaimedChest(groupId, i);
			if (hasUnclaimedChest)
			{
				break;
			}
		}
		return hasUnclaimedChest;
	}

	public MerlinChestStatus GetChestStatus(long battleId)
	{
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(battleId);
		long trialId = merlinTrialsMainInfo.trialId;
		long completeNumbers = GetCompleteNumbers(trialId);
		// Example: with 4 battles completed, battle number 5 is not_ready. Battle number 4 is
		// can_claim unless its id appears in the group's claimed list.
		if (merlinTrialsMainInfo.number > completeNumbers)
		{
			return MerlinChestStatus.not_ready;
		}
		// With no claim data fetched for the group, every completed battle reads as claimable.
		if (!_cliamedChestDic.ContainsKey(trialId))
		{
			return MerlinChestStatus.can_claim;
		}
		List<int> claimedBattles = _cliamedChestDic[trialId];
		int i = 0;
		for (int count = claimedBattles.Count; i < count; i++)
		{
			if (battleId == claimedBattles[i])
			{
				return MerlinChestStatus.claimed;
			}
		}
		return MerlinChestStatus.can_claim;
	}

	public void RequestMerlinStatus(Action callback)
	{
		// Without a callback the status is sent through SendLoader, and with one through
		// SendRequest. In both cases only a successful response is decoded, and the callback runs
		// after Decode.
		if (callback == null)
		{
			MessageHub.inst.GetPortByAction("Merlin:getStatus").SendLoader(null, delegate(bool result, object response)
			{
				if (result)
				{
					Decode(response as Hashtable);
				}
			});
			return;
		}
		MessageHub.inst.GetPortByAction("Merlin:getStatus").SendRequest(null, delegate(bool result, object response)
		{
			if (result)
			{
				Decode(response as Hashtable);
				callback();
			}
		});
	}

	public void RequestBenefits(int day, int index, Action<object> callback)
	{
		// index selects the _dailyInfos entry whose groupId is sent. The callback gets only the
		// "benefits" value, and only when that key is present.
		MessageHub.inst.GetPortByAction("Merlin:getBenefit").SendRequest(Utils.Hash("uid", PlayerData.inst.uid, "day", day, "groupId", inst._dailyInfos[index].groupId), delegate(bool result, object response)
		{
			if (result && (response as Hashtable).ContainsKey("benefits") && callback != null)
			{
				callback((response as Hashtable)["benefits"]);
			}
		});
	}

	public void RequestCapacityInfo(long battleId)
	{
		bool needHud = true;
		// No response handler is passed, so nothing here reads the reply.
		MessageHub.inst.GetPortByAction("Merlin:getCapacity").SendRequest(Utils.Hash("battleId", battleId, "uid", PlayerData.inst.uid), null, needHud);
	}

	public void RequestCombat(long battleId, Action<object> callback)
	{
		MessageHub.inst.GetPortByAction("Merlin:combat").SendRequest(Utils.Hash("battleId", battleId, "uid", PlayerData.inst.uid), delegate(bool ret, object response)
		{
			if (ret)
			{
				// State is decoded before the callback runs, so the callback already sees updated
				// progress.
				Decode(response as Hashtable);
				if (callback != null)
				{
					callback(response);
				}
			}
		});
	}

	public void RequestBattleStatus(long groupId, Action<object> callback)
	{
		MessageHub.inst.GetPortByAction("Merlin:getBattleStatus").SendRequest(Utils.Hash("groupId", groupId), delegate(bool ret, object response)
		{
			if (ret)
			{
				UpdateChestData(groupId, response as Hashtable);
				if (callback != null)
				{
					callback(response);
				}
			}
		});
	}

	public void UpdateChestData(long groupId, Hashtable data)
	{
		if (data == null)
		{
			return;
		}
		// The claims are cleared and refilled from the response, so claims missing from it are
		// dropped. An item that does not parse is added as 0, because TryParse sets result to 0 on
		// failure.
		if (data.ContainsKey("rewardedBattles"))
		{
			if (!_cliamedChestDic.ContainsKey(groupId))
			{
				_cliamedChestDic.Add(groupId, new List<int>());
			}
			_cliamedChestDic[groupId].Clear();
			ArrayList rewardedBattles = data["rewardedBattles"] as ArrayList;
			{
				foreach (object item in rewardedBattles)
				{
					int result = 0;
					int.TryParse(item.ToString(), out result);
					_cliamedChestDic[groupId].Add(result);
				}
				return;
			}
		}
	}

	/// <summary>
	/// A collected reward sets rewardable to 0. The change event fires even when the index is out
	/// of range.
	/// </summary>
	public void UpdateDailyData(int index, bool collected)
	{
		if (index >= 0 && index < _dailyInfos.Count)
		{
			_dailyInfos[index].rewardable = (collected ? 0 : 1);
		}
		if (this.onMerlinTrialsDataChanged != null)
		{
			this.onMerlinTrialsDataChanged();
		}
	}

	/// <summary>
	/// Returns 0 when there is no shop data, the "expires" key is missing or the value does not
	/// parse as an int.
	/// </summary>
	public int GetMysteryShopEndTime()
	{
		if (_mysteryShopInfo != null)
		{
			int result = 0;
			if (_mysteryShopInfo.ContainsKey("expires"))
			{
				int.TryParse(_mysteryShopInfo["expires"].ToString(), out result);
			}
			return result;
		}
		return 0;
	}

	private void Decode(Hashtable orgData)
	{
		if (orgData == null)
		{
			return;
		}
		long day = 0L;
		// Each top-level field is updated only when the response contains it, so partial responses
		// keep earlier values.
		if (DatabaseTools.UpdateData(orgData, "day", ref day))
		{
			Day = day;
		}
		long deadline = 0L;
		if (DatabaseTools.UpdateData(orgData, "deadline", ref deadline))
		{
			Deadline = deadline;
		}
		if (orgData.ContainsKey("shop"))
		{
			_mysteryShopInfo = (orgData["shop"] as Hashtable);
		}
		if (orgData.ContainsKey("daily"))
		{
			// The "daily" array is indexed by day, and each element is a table keyed by group-id
			// strings. Group order within a day follows Hashtable enumeration, which is not
			// specified.
			ArrayList daily = orgData["daily"] as ArrayList;
			_dailyInfos.Clear();
			int i = 0;
			int count = daily.Count;
			while (i < count)
			{
				Hashtable dayGroups = daily[i] as Hashtable;
				foreach (string groupKey in dayGroups.Keys)
				{
					MerlinDailyInfo merlinDailyInfo = new MerlinDailyInfo();
					DatabaseTools.UpdateData(dayGroups[groupKey] as Hashtable, "number", ref merlinDailyInfo.number);
					DatabaseTools.UpdateData(dayGroups[groupKey] as Hashtable, "rewardable", ref merlinDailyInfo.rewardable);
					long groupId = long.Parse(groupKey);
					DatabaseTools.UpdateData(dayGroups[groupKey] as Hashtable, "rank", ref merlinDailyInfo.rank);
					// Completion is recomputed from this response: a group is complete when its
					// completed number equals its config battle count.
					_groupCompleteDict[groupId] = (merlinDailyInfo.number == GetTotalBattleCount(groupId));
					merlinDailyInfo.day = i;
					merlinDailyInfo.groupId = groupId;
					_dailyInfos.Add(merlinDailyInfo);
				}
				i++;
			}
		}
		// Fires after every non-null decode, whether or not any field changed.
		if (this.onMerlinTrialsDataChanged != null)
		{
			this.onMerlinTrialsDataChanged();
		}
	}

	/// <summary>
	/// The shop shows when its battle has at least one positive IAP id and its expiry is later than
	/// the server time. For example, expires 1000 against server time 999 gives true.
	/// </summary>
	public bool ShouldShowMysteryShop()
	{
		bool hasIap = false;
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(GetMysteryShopBattleId());
		if (merlinTrialsMainInfo != null)
		{
			for (int i = 0; i < merlinTrialsMainInfo.IapIdArray.Length; i++)
			{
				hasIap |= (merlinTrialsMainInfo.IapIdArray[i] > 0);
			}
		}
		return hasIap && GetMysteryShopEndTime() > NetServerTime.inst.ServerTimestamp;
	}

	public int GetMysteryShopBattleId()
	{
		if (_mysteryShopInfo != null)
		{
			int result = 0;
			if (_mysteryShopInfo.ContainsKey("battleId"))
			{
				int.TryParse(_mysteryShopInfo["battleId"].ToString(), out result);
			}
			return result;
		}
		return 0;
	}

	public bool IsMysteryShopExist(int battleId)
	{
		return GetMysteryShopBattleId() == battleId;
	}

	/// <summary>
	/// This checks for rewardable equal to exactly 1, whereas IsRewardable accepts any nonzero
	/// value.
	/// </summary>
	public bool HasDailyReward
	{
		get
		{
			if (_dailyInfos != null)
			{
				foreach (MerlinDailyInfo dailyInfo in _dailyInfos)
				{
					if (dailyInfo.rewardable == 1)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
