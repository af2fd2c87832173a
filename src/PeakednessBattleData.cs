/// <summary>
/// The peakedness battle: whether it is open and the round now running (null when none).
/// </summary>
public class PeakednessBattleData
{
    public RoundData CurrentRoundData;
    public bool IsOpend;
}
