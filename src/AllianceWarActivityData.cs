using System.Collections.Generic;

/// <summary>
/// The alliance war's schedule and the player's group.
/// </summary>
public class AllianceWarActivityData
{
    public enum AllianceWarState
    {
        NotOpen,
        SignUpFailed,
        Matching,
        Preparing,
        Fighting,
        FightComplete
    }

    public long RegisterStartTime;
    public long FightStartTime;
    public long FightEndTime;
    public List<AllianceWarGroupData> GroupDataList = new List<AllianceWarGroupData>();

    /// <summary>
    /// Not open before RegisterStartTime. Without a group the alliance is being matched until
    /// FightStartTime and has failed to sign up after it. With a group: preparing until
    /// FightStartTime, fighting until FightEndTime, complete from then.
    /// </summary>
    public AllianceWarActivityData.AllianceWarState GetAllianceWarState()
    {
        long now = NetServerTime.inst.ServerTimestamp;
        if (now < RegisterStartTime)
        {
            return AllianceWarState.NotOpen;
        }
        if (GroupDataList.Count == 0)
        {
            return now < FightStartTime ? AllianceWarState.Matching : AllianceWarState.SignUpFailed;
        }
        if (now >= FightEndTime)
        {
            return AllianceWarState.FightComplete;
        }
        return now < FightStartTime ? AllianceWarState.Preparing : AllianceWarState.Fighting;
    }
}
