/// <summary>
/// One game config entry: a key and its value as text.
/// </summary>
public class GameConfigInfo
{
    public int InternalID;
    public string ID;
    public string ValueString;
}
