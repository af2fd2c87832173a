using UI;

/// <summary>
/// The levels of one day's trial; the level screen itself is not part of this program, only
/// opening it.
/// </summary>
public class MerlinTrialsLevelDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public int currentIndex;
    }
}
