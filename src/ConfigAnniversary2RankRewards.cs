using System.Collections.Generic;

/// <summary>
/// Rank rewards of the peakedness battle's rounds, picked by round type.
/// </summary>
public class ConfigAnniversary2RankRewards : ConfigAllianceWarRewards
{
    public List<RankRewardInfo> GetDatas(int roundType)
    {
        return GetDatas().FindAll(info => info.RoundType == roundType);
    }
}
