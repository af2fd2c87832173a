/// <summary>
/// A rank reward row; RoundType ties it to a round.
/// </summary>
public class RankRewardInfo
{
    public string ID;
    public int RoundType;
}
