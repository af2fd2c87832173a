/*
 * Shows the finished alliance war: a countdown to the close time, the final group ranking, and a
 * button whose label depends on whether the player created the alliance. Ranking rows are built
 * from the history group list on Show. They are rebuilt from scratch when a requested refresh
 * arrives and destroyed on Hide. The button opens the reward distribution popup with the war
 * marked as not running.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;

public class AllianceWarFightCompleteState : AllianceWarBaseState
{
    public GameObject itemPrefab;
    public UITable table;
    public UILabel groupingResult;
    public UILabel tipsStart;
    public UILabel distributeLabel;
    public UIButton distributeButton;
    public UIViewport viewport;

    private const string WAR_RANK = "alliance_warfare_match_over_subtitle";
    private const string PERSONAL_AWARD_MAIL = "alliance_warfare_match_over_description";
    private const string FINAL_SCORE = "alliance_warfare_match_ranking_status";
    private const string DISTRIBUTE_AWARD = "alliance_warfare_assign_rewards_button";
    private const string ALLIANCE_REWARD = "id_alliance_rewards";

    List<GroupItemRender> renderList = new List<GroupItemRender>();

    public void Start()
    {
        // The viewport renders through the shared 2D UI camera, set once when the component
        // starts.
        viewport.sourceCamera = UIManager.inst.ui2DCamera;
    }

    /// <summary>
    /// Group rows are built from the data held at Show time; with requestData they are built again
    /// when the reply arrives, replacing the earlier rows.
    /// </summary>
    public override void Show(bool requestData)
    {
        base.Show(requestData);

        RefreshGroupingDatas();
    }

    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);

        // Time left until close. For example, a gap of 3600 between CloseTime and server time is
        // formatted by Utils.FormatTime and inserted as parameter "0" of the status text.
        long duration = allianceWarData.CloseTime - NetServerTime.inst.ServerTimestamp;
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add("0", Utils.FormatTime(duration, true, true, true));
        state.text = ScriptLocalization.GetWithPara("event_alliance_war_closing_status", dicParam, true);

        groupingResult.text = Utils.XLAT(WAR_RANK);

        tipsStart.text = Utils.XLAT(PERSONAL_AWARD_MAIL);

        if (IsAllianceLeader())
            distributeLabel.text = Utils.XLAT(DISTRIBUTE_AWARD);
        else
            distributeLabel.text = Utils.XLAT(ALLIANCE_REWARD);
    }

    bool IsAllianceLeader()
    {
        // The player counts as leader only when their uid equals the alliance creator id.
        return PlayerData.inst.allianceData.creatorId == PlayerData.inst.uid;
    }

    private void RefreshGroupingDatas()
    {
        // Existing rows are cleared first, so the second build after a reply replaces the rows
        // instead of appending to them.
        ClearData();
        if (null != allianceWarData.HistoryGroupDataList)
        {
            for (int i = 0; i < allianceWarData.HistoryGroupDataList.Count; i++)
            {
                var go = GameObject.Instantiate(itemPrefab);
                go.SetActive(true);
                go.transform.parent = table.transform;
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                go.transform.localPosition = Vector3.zero;
                var item = go.GetComponent<GroupItemRender>();
                // Rank is the list position plus one, so the first history entry shows as rank 1.
                item.FeedData(allianceWarData.HistoryGroupDataList[i], i + 1, true);
                renderList.Add(item);
            }
        }
        // This also runs when the history list is null, which leaves an empty table.
        table.Reposition();
    }

    public override void RefreshDataAfterReqeustCallback()
    {
        RefreshGroupingDatas();
    }

    private void ClearData()
    {
        for (int i = 0; i < renderList.Count; i++)
        {
            // Unity destroys objects only at the end of the frame, so rows are detached and hidden
            // first. This keeps a table reposition in the same frame from laying them out.
            renderList[i].gameObject.transform.parent = null;
            renderList[i].gameObject.SetActive(false);
            Destroy(renderList[i].gameObject);
        }
        renderList.Clear();
    }

    public override void Hide()
    {
        base.Hide();

        ClearData();
    }

    public void OnDistributeBtnPressed()
    {
        AllianceRewardDistributionPopup.Parameter param = new AllianceRewardDistributionPopup.Parameter();
        param.roundData = ActivityManager.Intance.PeakednessBattle.CurrentRoundData;
        param.isWarRuning = false;
        UIManager.inst.OpenPopup("AllianceWar/AllianceRewardDistributionPopup", param);
    }
}
