using UI;

/// <summary>
/// A message with a title; with updateTime, the time it counts down to.
/// </summary>
public class MessageBox : Popup
{
    public class Parameter : PopupParameter
    {
        public string Title;
        public string Content;
        public bool updateTime;
        public long time;
    }
}
