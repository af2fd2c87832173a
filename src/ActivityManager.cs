/// <summary>
/// The running activities' data.
/// </summary>
public class ActivityManager
{
    private static ActivityManager instance;

    public static ActivityManager Intance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActivityManager();
            }
            return instance;
        }
    }

    public AllianceWarActivityData allianceWar = new AllianceWarActivityData();
}
