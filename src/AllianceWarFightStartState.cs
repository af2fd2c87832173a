/*
 * Runs the alliance war screen during the fight phase. Show builds one row per entry of
 * allianceWarData.GroupDataList under the table, hooks each row's callbacks and subscribes to
 * fortress and temple data changes; Hide destroys the rows and removes those subscriptions.
 * UpdateUI fills the status labels with either a single-step countdown or a per-step description.
 * Rows report selection, enter and back clicks to this state, and ore changes refresh the matching
 * row. Show and Hide must alternate, because every Show creates a new set of rows and adds the
 * handlers again.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class AllianceWarFightStartState : AllianceWarBaseState
{
    public GameObject itemPrefab;
    public UITable table;

    public UILabel groupingResult;
    public UILabel tipsStart;
    public UILabel viewScoreBtn;
    public UILabel viewMineBtn;
    public UIViewport viewport;

    const string GROUP_RESULT = "alliance_warfare_grouping_results_name";
    const string TELEPORT_DESCRIPTION = "alliance_warfare_choose_opponent_description";
    const string TELEPORT_WARNING = "toast_alliance_warfare_return_inmotherland";
    const string VIEW_SCORE = "alliance_warfare_member_score_button";
    const string VIEW_MINE = "alliance_warfare_ore_distribution_button";

    /// <summary>
    /// The one row currently shown as selected, or null before any row has been chosen.
    /// </summary>
    GroupItemRender currentSelected;
    /// <summary>
    /// Rows are added in GroupDataList order, so renderList[i] shows GroupDataList[i];
    /// UpdateAllianceOreCount depends on this match.
    /// </summary>
    List<GroupItemRender> renderList = new List<GroupItemRender>();

    public void Start()
    {
        viewport.sourceCamera = UIManager.inst.ui2DCamera;
    }

    public override void Show(bool requestData)
    {
        base.Show(false);
        state.supportEncoding = true;
        tipsStart.supportEncoding = true;
        // These subscriptions are undone in Hide; a Show without a matching Hide would leave the
        // ore handlers attached twice.
        DBManager.inst.DB_AllianceFortress.onDataChanged += OnFortressOreChanged;
        DBManager.inst.DB_AllianceTemple.onDataChanged += OnTempleOreChanged;


        // Creates a fresh set of rows on every call, and only ClearData removes them.
        RefreshGroupingDatas();
        viewMineBtn.text = Utils.XLAT(VIEW_MINE);
        viewScoreBtn.text = Utils.XLAT(VIEW_SCORE);
    }

    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);

        var alliancewarData = ActivityManager.Intance.allianceWar;
        if (null != alliancewarData)
        {
            // The activity data decides the layout: the multi-step branch shows the current step's
            // status, and the single-step branch shows a countdown to the fight's end.
            if (alliancewarData.IsDevicedToMultiSteps)
            {
                UpdateMultiStepState();
            }
            else
            {
                UpdateSingleStepState();
            }
        }

        groupingResult.text = Utils.XLAT(GROUP_RESULT);
    }


    void UpdateSingleStepState()
    { 
        // Seconds left in the fight, taken from the server clock. For example, FightEndTime 1000
        // and server time 400 give 600, which is formatted into placeholder "0".
        long time = allianceWarData.FightEndTime - NetServerTime.inst.ServerTimestamp;

        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("0", Utils.FormatTime(time, true, true, true));
        state.text = ScriptLocalization.GetWithPara("alliance_warfare_opened_status", para, true);
        tipsStart.text = ColorConstant.FormatWithColor(Utils.XLAT(TELEPORT_DESCRIPTION), ColorConstant.Green);
    }

    void UpdateMultiStepState()
    {
        // Both labels are cleared first, so they stay empty when there is no step data or the step
        // is not Opening.
        state.text = string.Empty;
        tipsStart.text = string.Empty;

        AllianceWarActivityData data = ActivityManager.Intance.allianceWar;
        if (null != data)
        {
            AllianceWarStepData stepData = data.CurrentStepData;
            if (null != stepData && stepData.CurrentStatus == AllianceWarStepData.Status.Opening)
            {
                state.text = stepData.CurrentStatusDescription;
                if (stepData.IsFinalStep)
                {
                    tipsStart.text = ColorConstant.FormatWithColor(ScriptLocalization.Get("alliance_warfare_final_fight_status_informaiton", true), ColorConstant.Green);
                } 
                else 
                {
                    // The step number fills placeholder "0", so step 2 puts "2" into the localized
                    // text.
                    var para = new Dictionary<string, string>() { { "0", stepData.Step.ToString() } };
                    tipsStart.text = ColorConstant.FormatWithColor(ScriptLocalization.GetWithPara("alliance_warfare_fight_status_informaiton", para, true), ColorConstant.Green);
                }
                
            }
        }
    }

    void RefreshGroupingDatas()
    {
        if (null != allianceWarData.GroupDataList)
        {
            for (int i = 0; i < allianceWarData.GroupDataList.Count; ++i)
            {
                GameObject go = GameObject.Instantiate(itemPrefab);
                go.SetActive(true);
                go.transform.parent = table.transform;
                // Rows are drawn at 90% size in x and y. Their position is zeroed so that
                // table.Reposition can lay them out.
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                go.transform.localPosition = Vector3.zero;

                var render = go.GetComponent<GroupItemRender>();
                render.onSelectedHandler += OnSelectedHanlder;
                render.onEnterBtnClicked += OnEnterBtnPressed;
                render.onBackBtnClicked += OnBackBtnPressed;
                render.FeedData(allianceWarData.GroupDataList[i]);
                this.renderList.Add(render);
            }
        }
        // This runs even when GroupDataList is null, which leaves the table empty.
        table.Reposition();
    }

    /// <summary>
    /// Keeps at most one row selected: the old row is deselected before the new one is marked, and
    /// clicking the row that is already selected changes nothing.
    /// </summary>
    void OnSelectedHanlder(GroupItemRender render)
    {
        if (null == currentSelected)
        {
            currentSelected = render;
            currentSelected.Select = true;
        }
        else
        {
            if (currentSelected != render)
            {
                currentSelected.Select = false;
                currentSelected = render;
                currentSelected.Select = true;
            }
        }
    }

    void OnEnterBtnPressed(GroupItemRender render)
    {
        // The invade position arrives through a callback. The player is moved to it only when ret
        // is true, and a failed request changes nothing.
        AllianceWarPayload.Instance.GetInvadePosition(PlayerData.inst.userData.uid, render.GroupData.alliance_id, (ret, location) =>
        {
            if (ret)
                AllianceWarPayload.Instance.GotoTarget(location);
        });
    }

    void OnBackBtnPressed(GroupItemRender render)
    {
        // Returning home only applies while IsForeigner is true; otherwise a warning toast is
        // shown for 3 seconds.
        if (AllianceWarPayload.Instance.IsForeigner())
        {
            AllianceWarPayload.Instance.GotoBack();
        }
        else { 
            UIManager.inst.toast.Show(Utils.XLAT(TELEPORT_WARNING), null, 3f, false);
        }
    }

    void ClearData()
    {
        for (int i = 0; i < renderList.Count; ++i)
        {
            // Detaching and deactivating take the row out of the table right away, because Unity
            // runs Destroy later in the frame. Removing the handlers stops a destroyed row from
            // calling back into this state.
            renderList[i].gameObject.transform.parent = null;
            renderList[i].gameObject.SetActive(false);
            renderList[i].onSelectedHandler -= OnSelectedHanlder;
            renderList[i].onEnterBtnClicked -= OnEnterBtnPressed;
            renderList[i].onBackBtnClicked -= OnBackBtnPressed;
            GameObject.Destroy(renderList[i].gameObject);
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
        // The score popup is given the current round of PeakednessBattle and is told that the war
        // is still running.
        param.roundData = ActivityManager.Intance.PeakednessBattle.CurrentRoundData;
        param.isWarRuning = true;
        UIManager.inst.OpenPopup("AllianceWar/AllianceRewardDistributionPopup", param);
    }

    void UpdateAllianceOreCount(long allianceID)
    {
        if (null != allianceWarData.GroupDataList)
        {
            for (int i = 0; i < allianceWarData.GroupDataList.Count; ++i)
            {
                long id = allianceWarData.GroupDataList[i].alliance_id;
                // Every group entry with this alliance id gets the recalculated remaining ore, and
                // the row at the same index is refreshed with it.
                if (id == allianceID)
                {
                    long allOreAmount = AllianceBuildUtils.GetAllianceTotalLeftOreAmount(id);
                    allianceWarData.GroupDataList[i].ore = allOreAmount;

                    renderList[i].FeedData(allianceWarData.GroupDataList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Fortress and temple changes both lead to a recount of the whole alliance's remaining ore.
    /// </summary>
    void OnFortressOreChanged(DB.AllianceFortressData data)
    {
        UpdateAllianceOreCount(data.allianceId);
    }

    void OnTempleOreChanged(DB.AllianceTempleData data)
    {
        UpdateAllianceOreCount(data.allianceId);
    }

    public override void Hide()
    {
        base.Hide();
        // Rows are destroyed before the data handlers are removed, so the next Show starts with an
        // empty renderList.
        ClearData();
        DBManager.inst.DB_AllianceFortress.onDataChanged -= OnFortressOreChanged;
        DBManager.inst.DB_AllianceTemple.onDataChanged -= OnTempleOreChanged;
    }
}
