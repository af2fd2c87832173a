/// <summary>
/// A rank reward row; RoundType ties it to a round.
/// </summary>
public class RankRewardInfo
{
    public int RoundType;
}
