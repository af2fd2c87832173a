using System.Collections;
using DB;

/// <summary>
/// Keeps the flag that the wonder's load reply names ("flag"), the one raised over the wonder.
/// </summary>
public class WonderFlagManager
{
    public static WonderFlagManager Instance { get; } = new WonderFlagManager();

    private string flag;

    public void Parse(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "flag", ref flag);
    }
}
