namespace UI
{
    /// <summary>
    /// A full screen; one dialog shows at a time, the others wait below it.
    /// </summary>
    public class Dialog : UIControler
    {
        public class DialogParameter : UIParameter
        {
        }
    }
}
