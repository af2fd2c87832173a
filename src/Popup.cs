namespace UI
{
    /// <summary>
    /// A window over the dialogs; popups stack.
    /// </summary>
    public class Popup : UIControler
    {
        public class PopupParameter : UIParameter
        {
        }
    }
}
