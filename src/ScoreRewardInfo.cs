/// <summary>
/// A score reward: its id and the score it asks for.
/// </summary>
public class ScoreRewardInfo
{
    public int InternalID;
    public string ID;
    public long ScoreReq;
}
