/// <summary>
/// A score reward: claimable once the score is above ScoreReq; RoundType ties it to a round.
/// </summary>
public class ScoreRewardInfo
{
    public string ID;
    public long ScoreReq;
    public int RoundType;
}
