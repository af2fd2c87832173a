using System.Collections;
using UI;

/// <summary>
/// The kingdom's treasury, opened on its data.
/// </summary>
public class KingdomTreasuryPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public Hashtable kingdomTreasuryData;
    }
}
