/*
 * Shows the preparation phase after groups are assigned: the group rows, a countdown or step
 * status line, an orange tip, and buttons for the ore distribution and member score popups. Rows
 * are built from the held data on Show and destroyed on Hide. The status text is redrawn every
 * second from the activity record in ActivityManager. It switches between a single countdown to
 * the fight start and a multi-step status.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;

public class AllianceWarPrepareState : AllianceWarBaseState
{
    public GameObject itemPrefab;
    public UITable table;
    public UILabel groupingResult;
    public UILabel tipsStart;
    public UILabel viewScoreBtn;
    public UILabel viewMineBtn;
    public UIViewport viewport;

    private const string GROUP_RESULT = "alliance_warfare_grouping_results_name";
    private const string ASSIGNED_DESCRIPTION = "alliance_warfare_opponents_assigned_description";
    private const string VIEW_SCORE = "alliance_warfare_member_score_button";
    private const string VIEW_MINE = "alliance_warfare_ore_distribution_button";

    List<GroupItemRender> renderList = new List<GroupItemRender>();

    public void Start()
    {
        viewport.sourceCamera = UIManager.inst.ui2DCamera;
    }

    public override void Show(bool requestData)
    {
        // Uses the data already held; no server request is made from here.
        base.Show(false);

        // Rows are cleared only in Hide, so each Show is expected to be the first display or to
        // follow a Hide.
        RefreshGroupingDatas();

        // Lets the label interpret the color markup that FormatWithColor puts into the tip.
        tipsStart.supportEncoding = true;

        viewMineBtn.text = Utils.XLAT(VIEW_MINE);
        viewScoreBtn.text = Utils.XLAT(VIEW_SCORE);
    }

    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);

        // This local shadows the field and reads the shared record. UpdateSingleStepState still
        // reads the field.
        AllianceWarActivityData allianceWarData = ActivityManager.Intance.allianceWar;
        if (allianceWarData != null)
        {
            if (allianceWarData.IsDevicedToMultiSteps)
                UpdateMultiStepState();
            else
                UpdateSingleStepState();
        }

        groupingResult.text = Utils.XLAT(GROUP_RESULT);
    }

    private void UpdateSingleStepState()
    {
        // Countdown to the fight start, taken from the field. For example, a gap of 600 is
        // formatted and inserted as parameter "0".
        long duration = allianceWarData.FightStartTime - NetServerTime.inst.ServerTimestamp;
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add("0", Utils.FormatTime(duration, true, true, true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_preparing_status", dicParam, true);

        // Add signup finished description
        tipsStart.text = ColorConstant.FormatWithColor(Utils.XLAT(ASSIGNED_DESCRIPTION), ColorConstant.Orange);
    }

    private void UpdateMultiStepState()
    {
        // Both labels are blanked first, so they stay empty unless a current step exists and is
        // still unopened.
        state.text = string.Empty;
        tipsStart.text = string.Empty;

        AllianceWarActivityData allianceWarData = ActivityManager.Intance.allianceWar;
        if (allianceWarData != null)
        {
            AllianceWarStepData stepData = allianceWarData.CurrentStepData;
            if (stepData != null && stepData.CurrentStatus == AllianceWarStepData.Status.Unopend)
            {
                state.text = stepData.CurrentStatusDescription;

                // Later steps refer to the step before them. For example, step 3 passes "2" as
                // parameter "0", while step 1 falls back to the assignment text.
                if (stepData.Step > 1)
                {
                    Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "0", (stepData.Step - 1).ToString() } };

                    tipsStart.text = ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara(
                        "alliance_warfare_suspend_status_informaiton", dicParam, true), ColorConstant.Orange);
                }
                else
                    tipsStart.text = ColorConstant.FormatWithColor(Utils.XLAT(ASSIGNED_DESCRIPTION), ColorConstant.Orange);
            }
        }
    }

    private void RefreshGroupingDatas()
    {
        // A null group list builds no rows, but the table is still repositioned.
        if (null != allianceWarData.GroupDataList)
        {
            for (int i = 0; i < allianceWarData.GroupDataList.Count; i++)
            {
                var go = GameObject.Instantiate(itemPrefab);
                go.SetActive(true);
                go.transform.parent = table.transform;
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                go.transform.localPosition = Vector3.zero;
                var item = go.GetComponent<GroupItemRender>();
                item.FeedData(allianceWarData.GroupDataList[i]);
                renderList.Add(item);
            }
        }
        table.Reposition();
    }

    private void ClearData()
    {
        for (int i = 0; i < renderList.Count; i++)
        {
            renderList[i].gameObject.transform.parent = null;
            renderList[i].gameObject.SetActive(false);
            Destroy(renderList[i].gameObject);
        }
        renderList.Clear();
    }

    public void OnViewMineBtnClicked()
    {
        UIManager.inst.OpenPopup("AllianceWar/AllianceWarOreDistributionPopup", null);
    }

    public void OnViewScoreBtnClicked()
    {
        AllianceRewardDistributionPopup.Parameter param = new AllianceRewardDistributionPopup.Parameter();
        param.roundData = ActivityManager.Intance.PeakednessBattle.CurrentRoundData;
        // Same popup as the finished state, but here the war is marked as still running.
        param.isWarRuning = true;
        UIManager.inst.OpenPopup("AllianceWar/AllianceRewardDistributionPopup", param);
    }

    public override void Hide()
    {
        base.Hide();

        ClearData();
    }
}
