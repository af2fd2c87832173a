/*
 * Reads the rank reward table into a list of entries that hold only their round type. Every entry
 * with an integer key and a list row is kept once per id and also registered with ConfigManager.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Rank rewards (column round_type); first row per internal id wins.
/// </summary>
public class ConfigAllianceWarRewards
{
    private List<RankRewardInfo> datas = new List<RankRewardInfo>();
    private HashSet<int> internalIds = new HashSet<int>();

    public void BuildDB(object res)
    {
        Hashtable _res = res as Hashtable;
        ArrayList headers = _res == null ? null : _res["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("The Config({0}) load error ; res or its headers not exsit", GetType());
            return;
        }

        int columnround_type = ConfigManager.GetIndex(headers, "round_type");

        // The "headers" entry is not removed. It is skipped only because its key does not parse as
        // an integer.
        foreach (DictionaryEntry entry in _res)
        {
            int internalId;
            ArrayList row = entry.Value as ArrayList;
            // internalIds lasts across calls, so a second BuildDB adds nothing for ids it has
            // already seen.
            if (!int.TryParse(entry.Key.ToString(), out internalId) || row == null || !internalIds.Add(internalId))
            {
                continue;
            }
            RankRewardInfo info = new RankRewardInfo();
            info.RoundType = ConfigManager.GetInt(row, columnround_type);
            // The list follows the hashtable's enumeration order, not id order.
            datas.Add(info);
            ConfigManager.inst.AddData(internalId, info);
        }
    }

    public List<RankRewardInfo> GetDatas()
    {
        return datas;
    }
}
