/// <summary>
/// The base of a rank list's rows (KingdomRankData).
/// </summary>
public class RankData
{
}
