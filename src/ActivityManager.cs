/// <summary>
/// Holds the activities' data.
/// </summary>
public class ActivityManager
{
    public static ActivityManager Intance = new ActivityManager();

    public KingdomWarActivityData kingdomWarData = new KingdomWarActivityData();
}
