using System.Collections;
using System.Linq;
using DB;
using UnityEngine;

/// <summary>
/// The hall-of-fame tab of the wonder state popup: the kingdom's occupy-time rank, one alliance a
/// line with how long it held the wonder.
/// </summary>
public class WonderHallOfFameDetail : MonoBehaviour
{
    public UILabel rank;

    public void SetData(StateUIBaseData data)
    {
        WonderData record = data.Data as WonderData;
        if (record == null)
        {
            return;
        }
        WonderUtils.LoadWonderWarOccupyTimeRank(record.WorldId, (ret, result) =>
        {
            if (ret)
            {
                WonderUtils.WonderWarOccupyTimeRankData rankData = new WonderUtils.WonderWarOccupyTimeRankData(result as Hashtable);
                rank.text = string.Join("\n", rankData.occupyAllianceRankData.Select(a => a.AllianceName + " " + a.HoldTimeDescription));
            }
        });
    }

    public void Clear()
    {
        rank.text = string.Empty;
    }
}
