/*
 * Shows the matchmaking wait with the round's fight start time, and fetches activity data again
 * when the server announces that grouping has finished.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class AllianceWarMatchState : AllianceWarBaseState
{
    public UILabel stateDisLabel;
    public UILabel allianceWarStartTimeLabel;

    private const string STATE_DIS = "alliance_warfare_matching_status_description";

    public override void Show(bool requestData)
    {
        // Show never requests data here. The base subscribes the per-second redraw, and the call
        // below, hidden by new, adds the grouping listener.
        base.Show(false);

        AddEventHandler();
    }

    public override void Hide()
    {
        base.Hide();

        RemoveEventHandler();
    }

    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);

        state.text = Utils.XLAT("alliance_warfare_matching_status");

        stateDisLabel.text = Utils.XLAT(STATE_DIS);

        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add("0", Utils.FormatTimeYYYYMMDDHHMMSS(ActivityManager.Intance.allianceWar.FightStartTime, "-"));
        allianceWarStartTimeLabel.text = ScriptLocalization.GetWithPara("alliance_warfare_this_round_opens_description", dicParam, true);
    }

    private void OnGroupingFinished(object result)
    {
        // Fetches and stores new data without activating or rebuilding anything, because Show left
        // needRequestData false.
        RequestData();
    }

    private new void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("ac_grouping_finished").AddEvent(OnGroupingFinished);
    }

    private new void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("ac_grouping_finished").RemoveEvent(OnGroupingFinished);
    }
}
