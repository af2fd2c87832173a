using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;

/// <summary>
/// One fight step of an alliance war divided into steps: unopened until StartTime, opening
/// until EndTime.
/// </summary>
public class AllianceWarStepData
{
    public enum Status
    {
        Unopend,
        Opening
    }

    public int Step;
    public bool IsFinalStep;
    public long StartTime;
    public long EndTime;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "start_time", ref StartTime);
        DatabaseTools.UpdateData(data, "end_time", ref EndTime);
    }

    public Status CurrentStatus
    {
        get { return NetServerTime.inst.ServerTimestamp < StartTime ? Status.Unopend : Status.Opening; }
    }

    /// <summary>
    /// The time left until the step opens, or until it ends once open.
    /// </summary>
    public string CurrentStatusDescription
    {
        get
        {
            bool unopened = CurrentStatus == Status.Unopend;
            long duration = (unopened ? StartTime : EndTime) - NetServerTime.inst.ServerTimestamp;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", Utils.FormatTime(duration, true, true, true));
            return ScriptLocalization.GetWithPara(unopened ? "alliance_warfare_preparing_status" : "alliance_warfare_opened_status", para, true);
        }
    }
}
