using UI;

/// <summary>
/// A store of one goods group; the store screen itself is not part of this program, only
/// opening it.
/// </summary>
public class DungeonAncientStoreDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public string group;
    }
}
