using UI;

/// <summary>
/// A player's profile; the profile screen itself is not part of this program, only opening it.
/// </summary>
public class PlayerProfileDlgDetail : Dialog
{
    public class Parameter : DialogParameter
    {
        public long uid;
    }
}
