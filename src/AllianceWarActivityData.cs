/// <summary>
/// The alliance war's schedule: it prepares until the fight starts.
/// </summary>
public class AllianceWarActivityData
{
    public enum AllianceWarState
    {
        Preparing,
        Fighting,
    }

    public long FightStartTime;

    public AllianceWarActivityData.AllianceWarState GetAllianceWarState()
    {
        return NetServerTime.inst.ServerTimestamp < FightStartTime ? AllianceWarState.Preparing : AllianceWarState.Fighting;
    }
}
