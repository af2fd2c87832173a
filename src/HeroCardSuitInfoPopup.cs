using UI;

/// <summary>
/// A hero set's details; the popup itself is not part of this program, only opening it.
/// </summary>
public class HeroCardSuitInfoPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long legendCardInternalId;
    }
}
