using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// Client model of the alliance war, decoded from the reply of AC:getActivityInfo: its times,
/// the player's group (and, once fought, its final order) and the fight steps.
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
    public long CloseTime;
    public List<AllianceWarGroupData> GroupDataList = new List<AllianceWarGroupData>();
    public List<AllianceWarGroupData> HistoryGroupDataList = new List<AllianceWarGroupData>();
    public List<AllianceWarStepData> AllStepData = new List<AllianceWarStepData>();

    public event Action OnDataChanged;

    public bool IsDevicedToMultiSteps
    {
        get { return AllStepData.Count > 1; }
    }

    /// <summary>
    /// The first step that has not ended yet; null once all have.
    /// </summary>
    public AllianceWarStepData CurrentStepData
    {
        get { return AllStepData.Find(step => step.EndTime > NetServerTime.inst.ServerTimestamp); }
    }

    /// <summary>
    /// Not open before RegisterStartTime. Without a group the alliance is being matched until
    /// FightStartTime and has failed to sign up after it. With a group: complete from
    /// FightEndTime; before it, fighting while the fight (or, with steps, a step) is open and
    /// preparing otherwise.
    /// </summary>
    public AllianceWarState GetAllianceWarState()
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
        bool fighting = now >= FightStartTime;
        if (IsDevicedToMultiSteps)
        {
            AllianceWarStepData step = CurrentStepData;
            fighting = step != null && step.CurrentStatus == AllianceWarStepData.Status.Opening;
        }
        return fighting ? AllianceWarState.Fighting : AllianceWarState.Preparing;
    }

    /// <summary>
    /// Times whose keys are absent keep their values; the lists are rebuilt from the table each
    /// time, steps numbered from 1 in the order sent.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
        {
            return;
        }
        DatabaseTools.UpdateData(data, "register_start_time", ref RegisterStartTime);
        DatabaseTools.UpdateData(data, "fight_start_time", ref FightStartTime);
        DatabaseTools.UpdateData(data, "fight_end_time", ref FightEndTime);
        DatabaseTools.UpdateData(data, "close_time", ref CloseTime);
        GroupDataList = DecodeGroups(data["groups"] as ArrayList);
        HistoryGroupDataList = DecodeGroups(data["history_groups"] as ArrayList);

        AllStepData.Clear();
        ArrayList steps = data["steps"] as ArrayList;
        for (int i = 0; steps != null && i < steps.Count; i++)
        {
            AllianceWarStepData step = new AllianceWarStepData();
            step.Decode(steps[i] as Hashtable);
            step.Step = i + 1;
            step.IsFinalStep = i == steps.Count - 1;
            AllStepData.Add(step);
        }

        if (OnDataChanged != null)
        {
            OnDataChanged();
        }
    }

    private static List<AllianceWarGroupData> DecodeGroups(ArrayList rows)
    {
        List<AllianceWarGroupData> groups = new List<AllianceWarGroupData>();
        for (int i = 0; rows != null && i < rows.Count; i++)
        {
            AllianceWarGroupData group = new AllianceWarGroupData();
            group.Decode(rows[i] as Hashtable);
            groups.Add(group);
        }
        return groups;
    }
}
