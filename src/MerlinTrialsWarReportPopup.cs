using System.Collections;
using UI;

/// <summary>
/// The report of one trial battle; the report popup itself is not part of this program, only
/// opening it.
/// </summary>
public class MerlinTrialsWarReportPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public bool winWar;
        public Hashtable mailData;
    }
}
