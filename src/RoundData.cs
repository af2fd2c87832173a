/// <summary>
/// A round of the peakedness battle: its name and its type, which picks the round's reward
/// tables.
/// </summary>
public class RoundData
{
    public string RoundName;
    public int RoundType;
}
