using System;
using System.Collections;
using DB;

/// <summary>
/// Merlin trial data reached from outside the trial screens: the Merlin coin's image, the
/// exchange categories' names and the war logs of the player's trial battles.
/// </summary>
public class MerlinTrialsPayload
{
    private static MerlinTrialsPayload _instance;

    public static MerlinTrialsPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MerlinTrialsPayload();
            }
            return _instance;
        }
    }

    public string MerlinCoinImagePath
    {
        get { return "Texture/ItemIcons/item_merlin_coin"; }
    }

    public string GetCategoryContent(string category)
    {
        return Utils.XLAT("merlin_trials_category_" + category);
    }

    /// <summary>
    /// The reply's "logs" lists the player's trial battles, each read by HistoryData.
    /// </summary>
    public void GetWarLogs(Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction("Merlin:getWarLogs").SendRequest(Utils.Hash("uid", PlayerData.inst.uid), callback);
    }

    /// <summary>
    /// The reply's "detail" is the battle's report.
    /// </summary>
    public void GetWarLog(long logId, Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction("Merlin:getWarLog").SendRequest(Utils.Hash("uid", PlayerData.inst.uid, "logId", logId), callback);
    }

    public class HistoryData
    {
        public long logId;
        public long mainId;
        public long time;
        public bool WinOrLost;

        public HistoryData(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "log_id", ref logId);
            DatabaseTools.UpdateData(data, "main_id", ref mainId);
            DatabaseTools.UpdateData(data, "time", ref time);
            DatabaseTools.UpdateData(data, "win", ref WinOrLost);
        }
    }
}
