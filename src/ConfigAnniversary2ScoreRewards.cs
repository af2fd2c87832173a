using System.Collections.Generic;

/// <summary>
/// Score rewards of the peakedness battle's rounds, picked by round type.
/// </summary>
public class ConfigAnniversary2ScoreRewards : ConfigScoreRewards
{
    public List<ScoreRewardInfo> GetRewardInfoList(int roundType)
    {
        return RewardInfoList.FindAll(info => info.RoundType == roundType);
    }
}
