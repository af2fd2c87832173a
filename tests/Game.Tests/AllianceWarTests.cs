/*
 * Drives the alliance war main dialog and its phase screens with scripted server replies, pushes
 * and engine frames, and checks labels, table rows and the popups that clicks open. Each test
 * calls Start with a payload from War, whose times are offsets from T. Start resets the game,
 * registers the dialog prefab and every popup path as Probe, then decodes the payload into
 * ActivityManager's alliance war data. Open shows the dialog over that same object, so later
 * Decode calls change the phase while it is open. Probe.last and any dialog left open outlive a
 * test, so Start closes a leftover dialog first and assertions read Probe.last right after each
 * click.
 */
using System.Collections;
using System.Linq;
using Server;
using UI;
using UnityEngine;
using Xunit;
using State = AllianceWarActivityData.AllianceWarState;

public class AllianceWarTests
{
    /// <summary>
    /// Every time passed to War is added to this, so an argument of -100 means 100 seconds before
    /// the server clock's starting point and 100 means 100 seconds after it.
    /// </summary>
    private const long T = TestGame.StartTime;

    /// <summary>
    /// Registered under all four popup paths in Start, so opening any of them stores its parameter
    /// in last. Tests tell the popups apart with Assert.IsType.
    /// </summary>
    private class Probe : Popup
    {
        /// <summary>
        /// Static, so it still holds the parameter from an earlier click or test until the next
        /// popup opens.
        /// </summary>
        public static UIParameter last;
        public override void OnOpen(UIParameter orgParam) { last = orgParam; }
    }

    private static ArrayList List(params object[] items)
    {
        return new ArrayList(items);
    }

    /// <summary>
    /// One alliance entry of the kind used in both "groups" and "history_groups". The ore value is
    /// what the row's ore label shows until DB data replaces it.
    /// </summary>
    private static Hashtable Group(long id, string name, long ore)
    {
        return Utils.Hash("alliance_id", id, "alliance_name", name, "ore", ore);
    }

    /// <summary>
    /// The player's own alliance with 500 ore, then alliance 88 with 900. Prepare and fight rows
    /// appear in this order. The list is shared by several tests.
    /// </summary>
    private static readonly ArrayList TwoGroups = List(Group(TestGame.AllianceId, "Lions", 500), Group(88, "Tigers", 900));

    /// <summary>
    /// Groups left null means no opponents are assigned. PhaseFollowsTimesGroupsAndSteps shows this
    /// turns a started registration into Matching or, once the fight time is reached, SignUpFailed.
    /// Steps split the fight into rounds with their own start and end times.
    /// </summary>
    private static Hashtable War(long register, long fightStart, long fightEnd, long close, ArrayList groups = null, ArrayList history = null, ArrayList steps = null)
    {
        return Utils.Hash("register_start_time", T + register, "fight_start_time", T + fightStart, "fight_end_time", T + fightEnd,
            "close_time", T + close, "groups", groups, "history_groups", history, "steps", steps);
    }

    private static GameServer Start(Hashtable war)
    {
        // A dialog an earlier test left open still hears the static payload: close it as the player would.
        if (UIManager.inst != null && TestGame.Screen<AllianceWarMainDlg>() != null)
        {
            UIManager.inst.BackToPreDlg();
        }
        // Resets the game and returns a new server, whose recorded requests and queued replies the
        // test then works with.
        GameServer server = TestGame.Start();
        // The state tables instantiate itemPrefab once per group, so it is wired to
        // GroupItemRender here before any dialog opens.
        TestGame.Prefab<AllianceWarMainDlg>("Prefab/UI/AllianceWar/AllianceWarMainDlg", "itemPrefab", typeof(GroupItemRender));
        foreach (string path in new[] { "AllianceWar/AllianceRewardDistributionPopup", "AllianceWar/AllianceRewardInstructionPopup", "AllianceWar/AllianceWarScoreRewardPopup", "General/GeneralPlotInstructionPopup" })
        {
            TestGame.Prefab<Probe>(UIManager.PrefabRoot + path);
        }
        // Runs after the prefabs are registered, so the war data is in place before a test opens
        // the dialog.
        ActivityManager.Intance.allianceWar.Decode(war);
        return server;
    }

    private static AllianceWarMainDlg Open()
    {
        // Passes the shared allianceWar object rather than a new one. This is why Decode calls
        // made after opening reach the open dialog.
        UIManager.inst.OpenDlg("AllianceWar/AllianceWarMainDlg", new AllianceWarMainDlg.Parameter { allianceWarData = ActivityManager.Intance.allianceWar }, true, true, true);
        return TestGame.Screen<AllianceWarMainDlg>();
    }

    private static GroupItemRender[] Rows(UITable table)
    {
        // Unity returns only active children, in hierarchy order. Rows of a hidden state are
        // therefore not counted.
        return table.GetComponentsInChildren<GroupItemRender>();
    }

    [Fact]
    public void MainDialogShowsScoreRedDotStateAndOpensItsPopups()
    {
        // Registration began 100 s ago, the fight starts in 100 s and groups exist, so the dialog
        // opens in Preparing and shows 100 s as 0d 00:01:40.
        GameServer server = Start(War(-100, 100, 1000, 2000, TwoGroups));
        // Rewards 100, 150, 500: the first is claimed, the last equals the score.
        server.SetReply("AC:getUserScoreRewardInfo", true, Utils.Hash("score", 500, "received", List("alliance_war_score_1")));
        AllianceWarMainDlg dlg = Open();
        Assert.Equal("Alliance Warfare", dlg.title.text);
        Assert.True(dlg.buttonPlot.gameObject.activeSelf);
        Assert.Equal("500", dlg.userScroeLabel.text);
        Assert.True(dlg.userRewardTipGo.activeSelf);
        // Only the 150 reward counts: 100 is already received, and the 500 reward equal to the
        // score is not counted.
        Assert.Equal("1", dlg.userRewardTipCount.text);
        Assert.Equal("Preparing: 0d 00:01:40", dlg.stateManager.prepareState.state.text);
        // Only the active state's label is filled, so the fight state's text is still unset.
        Assert.Null(dlg.stateManager.fightStartState.state.text);

        dlg.OnAwardButtonClicked();
        var award = Assert.IsType<AllianceRewardInstructionPopup.Parameter>(Probe.last);
        // With no round open, all three default score rewards are passed and round data stays
        // null.
        Assert.Equal(3, award.AllRewardData.Count);
        Assert.Null(award._RoundData);
        dlg.OnScoreRewardClicked();
        var score = Assert.IsType<AllianceWarScoreRewardPopup.Parameter>(Probe.last);
        Assert.True(score.warRunning);
        // Marks the 150 reward as claimed and fires the popup's callback as a real claim would.
        // The dialog recounts to zero and hides the red dot.
        AllianceWarPayload.Instance.CliamedRewardList.Add("alliance_war_score_2");
        score.onUserScoreClaimed();
        Assert.False(dlg.userRewardTipGo.activeSelf);
        dlg.OnPlotBtnClicked();
        var plot = Assert.IsType<GeneralPlotInstructionPopup.Parameter>(Probe.last);
        Assert.Equal("The Story of Alliance Warfare", plot.tile);
        Assert.Equal("Texture/GUI_Textures/alliancewar_plot_banner", plot.bgPath);
    }

    [Fact]
    public void OpenRoundNamesTheDialogAndPicksItsRewardTables()
    {
        GameServer server = Start(War(-100, 100, 1000, 2000, TwoGroups));
        // An open peakedness round changes the dialog's title, hides the plot button, switches the
        // help ID and filters the reward tables to this RoundType.
        RoundData round = new RoundData { RoundName = "Finals", RoundType = 4 };
        ActivityManager.Intance.PeakednessBattle.CurrentRoundData = round;
        ActivityManager.Intance.PeakednessBattle.IsOpend = true;
        // Score 160: the default list would count two (100, 150), all round rows two (50, 100); round 4 only one.
        server.SetReply("AC:getUserScoreRewardInfo", true, Utils.Hash("score", 160, "received", List()));
        AllianceWarMainDlg dlg = Open();
        Assert.Equal("Finals", dlg.title.text);
        Assert.False(dlg.buttonPlot.gameObject.activeSelf);
        Assert.Equal("help_kingdom_conquest", dlg.helpBtnComponent.ID);
        Assert.Equal("1", dlg.userRewardTipCount.text);
        dlg.OnAwardButtonClicked();
        var award = Assert.IsType<AllianceRewardInstructionPopup.Parameter>(Probe.last);
        // Of all round rows, only the one with RoundType 4 is passed to the popup.
        Assert.Equal(4, Assert.Single(award.AllRewardData).RoundType);
        Assert.Same(round, award._RoundData);
    }

    [Fact]
    public void TimelineOpensExpandedOncePerFightStartTime()
    {
        // Two 100-second steps starting at T+100 and T+300. The label numbers them and prints each
        // start and end.
        ArrayList steps = List(Utils.Hash("start_time", T + 100, "end_time", T + 200), Utils.Hash("start_time", T + 300, "end_time", T + 400));
        Start(War(-100, 100, 400, 500, TwoGroups, null, steps));
        AllianceWarMainDlg dlg = Open();
        AllianceWarTimelineItem timeline = dlg.GetComponentInChildren<AllianceWarTimelineItem>();
        Assert.True(timeline.content.activeSelf);
        // Removing \r makes the comparison independent of the platform's line endings.
        Assert.Equal("1. 11-14 22:15:00 - 11-14 22:16:40\n2. 11-14 22:18:20 - 11-14 22:20:00", timeline.stepsLabel.text.Replace("\r", ""));
        // Reopening with an unchanged fight_start_time leaves the timeline collapsed. Its expanded
        // state is remembered per fight start time.
        UIManager.inst.BackToPreDlg();
        dlg = Open();
        timeline = dlg.GetComponentInChildren<AllianceWarTimelineItem>();
        Assert.False(timeline.content.activeSelf);
        // A new fight_start_time, decoded while the dialog is open, expands the timeline again.
        ActivityManager.Intance.allianceWar.Decode(Utils.Hash("fight_start_time", T + 150, "groups", TwoGroups, "steps", steps));
        Assert.True(timeline.content.activeSelf);
    }

    [Fact]
    public void FinishedWarGoesBackToThePreviousDialog()
    {
        // The fight has ended and the event closes 2 s from now. After 3 engine seconds the close
        // time has passed, and the dialog closes itself.
        Start(War(-100, -50, -10, 2, TwoGroups));
        TestGame.Prefab<Dialog>("Prefab/UI/Test/Below");
        UIManager.inst.OpenDlg("Test/Below", null, true, true, true);
        Dialog below = TestGame.Screen<Dialog>();
        AllianceWarMainDlg dlg = Open();
        // Opening the main dialog hides the dialog beneath it. Closing shows that dialog again.
        Assert.False(below.gameObject.activeSelf);
        EngineLoop.RunFrames(3f);
        // Unity's == treats a destroyed object as null, which Assert.Null would not detect.
        Assert.True(dlg == null);
        Assert.True(below.gameObject.activeSelf);
    }

    [Fact]
    public void NotOpenCountsDownToRegistrationAndSignUpOnlyToasts()
    {
        // Registration is 100 s away and there are no groups, so the state is NotOpen. The
        // countdown drops by one each engine second.
        GameServer server = Start(War(100, 200, 300, 400));
        AllianceWarNotOpenState state = Open().stateManager.notOpenState;
        Assert.Equal("Opens in 0d 00:01:40", state.state.text);
        EngineLoop.RunFrames(1f);
        Assert.Equal("Opens in 0d 00:01:39", state.state.text);
        // The unchanged request count proves that signing up before registration only shows a
        // toast and sends nothing.
        int sent = server.requests.Count;
        state.OnSignUpButtonPressed();
        Assert.Equal("Alliance Warfare is not open yet.", UIManager.inst.toast.label.text);
        Assert.Equal(sent, server.requests.Count);
    }

    [Fact]
    public void SignUpFailedCountsDownToClose()
    {
        // Registration has begun, the fight time passed 10 s ago and there are no groups, so
        // sign-up failed. The countdown runs to close_time (60 s), not to fight_end_time.
        Start(War(-100, -10, 300, 60));
        AllianceWarSignUpFailedState state = Open().stateManager.signUpFailedState;
        Assert.Equal("Sign-up failed. The event closes in 0d 00:01:00", state.state.text);
        Assert.Equal("Your alliance is not registered.", state.failedDescription.text);
    }

    [Fact]
    public void MatchingAsksAgainWhenGroupingFinishesAndMovesOn()
    {
        // No groups and the fight is 3600 s away, so the state is Matching. The label shows the
        // fight start time.
        GameServer server = Start(War(-100, 3600, 7200, 9000));
        AllianceWarStateManager manager = Open().stateManager;
        Assert.Equal("This round opens at 2023-11-14 23:13:20", manager.matchState.allianceWarStartTimeLabel.text);
        // The reply is queued before the push. The grouping push makes the state request
        // getActivityInfo again, and the reply's groups move it to Preparing.
        server.SetReply("AC:getActivityInfo", true, War(-100, 3600, 7200, 9000, TwoGroups));
        server.Push("ac_grouping_finished", null);
        Assert.Equal("AC:getActivityInfo", server.requests.Last().action);
        Assert.False(manager.matchState.gameObject.activeSelf);
        Assert.Equal(new[] { "Lions", "Tigers" }, Rows(manager.prepareState.table).Select(r => r.nameLabel.text));
        Assert.Equal("Preparing: 0d 01:00:00", manager.prepareState.state.text);
    }

    [Fact]
    public void PreparingShowsSingleOrMultiStepTexts()
    {
        Start(War(-100, 100, 1000, 2000, TwoGroups));
        AllianceWarPrepareState state = Open().stateManager.prepareState;
        Assert.Equal("[ff9900]Opponents have been assigned.[-]", state.tipsStart.text);
        Assert.Equal(new[] { "500", "900" }, Rows(state.table).Select(r => r.oreLabel.text));
        // Rows are stacked 100 units apart, starting at 0.
        Assert.Equal(new[] { 0f, -100f }, Rows(state.table).Select(r => r.transform.localPosition.y));

        // The fight start is past, but round 1 has ended and round 2 starts at T+50. The state
        // stays Preparing and counts to the next step: 50 s minus one elapsed second gives
        // 00:00:49.
        ActivityManager.Intance.allianceWar.Decode(War(-300, -200, 1000, 2000, TwoGroups, null,
            List(Utils.Hash("start_time", T - 200, "end_time", T - 100), Utils.Hash("start_time", T + 50, "end_time", T + 500))));
        EngineLoop.RunFrames(1f);
        Assert.Equal("Preparing: 0d 00:00:49", state.state.text);
        Assert.Equal("[ff9900]Round 1 is over. The next round opens soon.[-]", state.tipsStart.text);
    }

    [Fact]
    public void FightingSelectsOneRowEntersGoesBackAndFollowsOre()
    {
        // The fight started 10 s ago and ends at T+600, so the countdown shows the 600 s left to
        // the fight end.
        GameServer server = Start(War(-100, -10, 600, 900, TwoGroups));
        AllianceWarFightStartState state = Open().stateManager.fightStartState;
        Assert.Equal("Open: 0d 00:10:00", state.state.text);
        Assert.Equal("[42b52e]Choose an opponent to attack.[-]", state.tipsStart.text);
        GroupItemRender[] rows = Rows(state.table);
        // Selection is exclusive: clicking the second row clears the first.
        rows[0].OnClick();
        rows[1].OnClick();
        Assert.False(rows[0].selectedGo.activeSelf);
        Assert.True(rows[1].selectedGo.activeSelf);

        // With no reply queued, the press only records a getInvadePosition request.
        rows[1].OnEnterBtnPressed();
        Assert.Equal("AC:getInvadePosition", server.requests.Last().action);
        // With both replies queued, the second press asks for a position for alliance 88, then
        // teleports to the returned kingdom. The teleport reply's city data moves the player's
        // city to kingdom 12.
        server.SetReply("AC:getInvadePosition", true, Utils.Hash("k", 12, "x", 100, "y", 200));
        server.SetReply("AC:teleport", true, null, Utils.Hash("city", List(Utils.Hash("uid", TestGame.Uid, "k", 12, "x", 100, "y", 200))));
        rows[1].OnEnterBtnPressed();
        // The invade-position request is second to last, because the teleport request follows it.
        Assert.Equal(88L, (long)server.requests[server.requests.Count - 2].postData["alliance_id"]);
        Assert.Equal(12, (int)server.requests.Last().postData["k"]);
        Assert.Equal(12, PlayerData.inst.CityData.Location.K);

        // The teleportBack reply puts the city in kingdom 0. A second Back press then shows a
        // toast instead of sending a request.
        server.SetReply("AC:teleportBack", true, null, Utils.Hash("city", List(Utils.Hash("uid", TestGame.Uid, "k", 0))));
        rows[1].OnBackBtnPressed();
        Assert.Equal("AC:teleportBack", server.requests.Last().action);
        rows[1].OnBackBtnPressed();
        Assert.Equal("You are already in your home kingdom.", UIManager.inst.toast.label.text);

        // Once the DB holds fortress or temple rows for alliance 88, its ore is their sum: 300 +
        // 200 + 50 = 550. The player's own row has no such rows and keeps 500 from the payload.
        DBManager.inst.UpdateDatas(Utils.Hash(
            "alliance_fortress", List(Utils.Hash("fortress_id", 1, "alliance_id", 88, "ac_ore", 300), Utils.Hash("fortress_id", 2, "alliance_id", 88, "ac_ore", 200)),
            "alliance_temple", List(Utils.Hash("alliance_id", 88, "ac_ore", 50))));
        Assert.Equal("550", rows[1].oreLabel.text);
        Assert.Equal("500", rows[0].oreLabel.text);
    }

    [Fact]
    public void FightCompleteRanksHistoryAndOpensTheDistribution()
    {
        // The fight ended 10 s ago and close is 100 s away, so the state is FightComplete. Its
        // table comes from history_groups (Tigers first), not from groups.
        Start(War(-300, -200, -10, 100, TwoGroups, List(Group(88, "Tigers", 900), Group(TestGame.AllianceId, "Lions", 100))));
        AllianceWarFightCompleteState state = Open().stateManager.fightCompleteState;
        GroupItemRender[] rows = Rows(state.table);
        Assert.Equal(new[] { "1 Tigers", "2 Lions" }, rows.Select(r => r.rankLabel.text + " " + r.nameLabel.text));
        Assert.Equal("Alliance Rewards", state.distributeLabel.text);
        // The label depends on whether the player created the alliance. After this DB update and
        // one frame, it switches to the assign text.
        DBManager.inst.UpdateDatas(Utils.Hash("alliance", List(Utils.Hash("alliance_id", TestGame.AllianceId, "creator_id", TestGame.Uid))));
        EngineLoop.RunFrames(1f);
        Assert.Equal("Assign Rewards", state.distributeLabel.text);
        state.OnDistributeBtnPressed();
        // The war is over, so the distribution popup is told it is not running.
        Assert.False(Assert.IsType<AllianceRewardDistributionPopup.Parameter>(Probe.last).isWarRuning);
    }

    [Fact]
    public void FightCompleteShownWithRequestedDataListsEachRowOnce()
    {
        Hashtable war = War(-300, -200, -10, 100, TwoGroups, List(Group(88, "Tigers", 900)));
        GameServer server = Start(war);
        // Replying with the same war makes the data request that SetState(…, true) sends refill
        // the table. The single row shows this does not add to the rows the dialog already built.
        server.SetReply("AC:getActivityInfo", true, war);
        AllianceWarStateManager manager = Open().stateManager;
        manager.SetState(State.FightComplete, true);
        Assert.Single(Rows(manager.fightCompleteState.table));
    }

    [Fact]
    public void PhaseFollowsTimesGroupsAndSteps()
    {
        // Only brings the game up. The cases below decode into a separate data object, so no
        // dialog is involved.
        Start(War(0, 0, 0, 0));
        ArrayList steps = List(Utils.Hash("start_time", T - 100, "end_time", T - 50), Utils.Hash("start_time", T + 50, "end_time", T + 100));
        AllianceWarActivityData data = new AllianceWarActivityData();
        State Phase(Hashtable war) { data.Decode(war); return data.GetAllianceWarState(); }
        Assert.Equal(State.NotOpen, Phase(War(1, 2, 3, 4, TwoGroups)));
        // Registration starts exactly now and there are no groups, so the state is Matching. The
        // fight is still 1 s away.
        Assert.Equal(State.Matching, Phase(War(0, 1, 2, 3)));
        // The fight starts exactly now with no groups, so sign-up failed. With groups, as on the
        // line after next, the same time gives Fighting, so the fight start time counts as
        // reached.
        Assert.Equal(State.SignUpFailed, Phase(War(-1, 0, 2, 3)));
        Assert.Equal(State.Preparing, Phase(War(-1, 1, 2, 3, TwoGroups)));
        Assert.Equal(State.Fighting, Phase(War(-1, 0, 2, 3, TwoGroups)));
        // A fight_end_time of exactly now already counts as complete.
        Assert.Equal(State.FightComplete, Phase(War(-2, -1, 0, 3, TwoGroups)));
        // Step 1 ended 50 s ago and step 2 starts in 50 s, so the war is Preparing again even
        // though the fight started 100 s ago. The current step is 2 and final.
        Assert.Equal(State.Preparing, Phase(War(-200, -100, 100, 300, TwoGroups, null, steps)));
        Assert.Equal(2, data.CurrentStepData.Step);
        Assert.True(data.CurrentStepData.IsFinalStep);
        ((Hashtable)steps[1])["start_time"] = T;
        Assert.Equal(State.Fighting, Phase(War(-200, -100, 100, 300, TwoGroups, null, steps)));
    }
}
