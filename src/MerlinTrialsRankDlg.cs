using UI;

/// <summary>
/// The Merlin trial ranking of one group or of all; the rank screen itself is not part of this
/// program, only opening it.
/// </summary>
public class MerlinTrialsRankDlg : Dialog
{
    public enum RankType
    {
        SINGLE,
        TOTAL
    }

    public class Parameter : DialogParameter
    {
        public RankType rankType;
        public long groupId;
    }
}
