/*
 * Builds the score-reward list from a parsed config table. The "headers" entry gives each column's
 * position. Every other entry whose key parses as an int and whose value is a row list becomes one
 * ScoreRewardInfo. Each ScoreRewardInfo is appended to RewardInfoList and also registered with
 * ConfigManager.inst under that int key.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Score rewards (columns id, score_req, round_type), in RewardInfoList; first row per internal
/// id wins.
/// </summary>
public class ConfigScoreRewards
{
    public List<ScoreRewardInfo> RewardInfoList = new List<ScoreRewardInfo>();
    /// <summary>
    /// Holds the internal ids already taken. Add returns false for a repeat, which is how later
    /// rows are skipped. Nothing ever clears this set, so a second BuildDB call skips every id it
    /// has already seen.
    /// </summary>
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

        int columnid = ConfigManager.GetIndex(headers, "id");
        int columnscore_req = ConfigManager.GetIndex(headers, "score_req");
        int columnround_type = ConfigManager.GetIndex(headers, "round_type");

        // The "headers" entry is in the same table, but its key does not parse as an int, so this
        // loop passes over it.
        foreach (DictionaryEntry entry in _res)
        {
            int internalId;
            ArrayList row = entry.Value as ArrayList;
            if (!int.TryParse(entry.Key.ToString(), out internalId) || row == null || !internalIds.Add(internalId))
            {
                continue;
            }
            ScoreRewardInfo info = new ScoreRewardInfo();
            info.ID = ConfigManager.GetString(row, columnid);
            // The score is read as a double and cast, which truncates toward zero: 1500.9 becomes
            // 1500.
            info.ScoreReq = (long)ConfigManager.GetDouble(row, columnscore_req);
            info.RoundType = ConfigManager.GetInt(row, columnround_type);
            RewardInfoList.Add(info);
            ConfigManager.inst.AddData(internalId, info);
        }
    }
}
