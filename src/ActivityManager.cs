/// <summary>
/// Holds the activities' data. Made by the start.
/// </summary>
public class ActivityManager
{
    public static ActivityManager Intance;

    public AllianceWarActivityData allianceWar = new AllianceWarActivityData();
}
