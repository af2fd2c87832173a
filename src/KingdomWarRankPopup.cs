using UI;

/// <summary>
/// The kingdom war rank of a kingdom.
/// </summary>
public class KingdomWarRankPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long kingdomId;
    }
}
