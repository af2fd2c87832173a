using UI;

/// <summary>
/// A story page: title, text and a banner texture.
/// </summary>
public class GeneralPlotInstructionPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string tile;
        public string description;
        public string bgPath;
    }
}
