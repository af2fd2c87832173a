using System.Collections;
using System.Linq;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class MerlinTests
{
    private static readonly MerlinTrialsHelper helper = MerlinTrialsHelper.inst;

    private static Hashtable Entry(int group, int number, int rewardable = 0)
    {
        return new Hashtable { { group.ToString(), Utils.Hash("number", number, "rewardable", rewardable, "rank", 5) } };
    }

    // Monday (day 1): technology on Sunday, dragon 3 of 5 with its daily reward today and again on
    // Thursday, equipment untouched on Tuesday.
    private static Hashtable Status(long shopBattle = 1003, long shopExpiresIn = 600)
    {
        return Utils.Hash("day", 1, "deadline", TestGame.StartTime + 7200,
            "shop", Utils.Hash("expires", TestGame.StartTime + shopExpiresIn, "battleId", shopBattle),
            "daily", new ArrayList { Entry(4, 0), Entry(1, 3, 1), Entry(2, 0), new Hashtable(), Entry(1, 3) });
    }

    private static GameServer Start()
    {
        GameServer server = TestGame.Start();
        server.SetReply("Merlin:getStatus", true, Status(), new Hashtable
        {
            { "user", new ArrayList { Utils.Hash("uid", TestGame.Uid, "merlin_coin", 250) } }
        });
        helper.RequestMerlinStatus(null);
        return server;
    }

    private class RankProbe : MerlinTrialsRankDlg
    {
        public static Parameter param;
        public override void OnOpen(UIParameter orgParam) { param = (Parameter)orgParam; }
    }

    private class StoreProbe : DungeonAncientStoreDialog
    {
        public static string group;
        public override void OnOpen(UIParameter orgParam) { group = ((Parameter)orgParam).group; }
    }

    private class LevelProbe : MerlinTrialsLevelDialog
    {
        public static int index;
        public override void OnOpen(UIParameter orgParam) { index = ((Parameter)orgParam).currentIndex; }
    }

    private class RewardProbe : MerlinTrialsRewardPopup
    {
        public static Parameter param;
        public override void OnOpen(UIParameter orgParam) { param = (Parameter)orgParam; }
    }

    private static MerlinTrialsDialog OpenDialog(int strongholdLevel = 10)
    {
        CityManager.inst.mStronghold.mLevel = strongholdLevel;
        Assert.NotNull(Oscillator.Instance);
        TestGame.Prefab<MerlinTrialsDialog>("Prefab/UI/MerlinTrials/MerlinTrialsDialog", "_challenge", typeof(UIButton));
        UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsDialog", null, true, true, true);
        return TestGame.Screen<MerlinTrialsDialog>();
    }

    [Fact]
    public void StatusGivesDailyProgressAndTheBattleToFight()
    {
        Start();
        Assert.Equal(1, helper.Day);
        Assert.Equal(new long[] { 4, 1, 2, 1 }, helper._dailyInfos.Select(i => i.groupId));
        Assert.Equal(new[] { 0, 1, 2, 4 }, helper._dailyInfos.Select(i => i.day));
        Assert.Equal(3, helper.GetCompleteNumbers(1));
        Assert.Equal(0, helper.GetCompleteNumbers(2L));
        Assert.Equal(0, helper.GetCompleteNumbers(9));
        Assert.True(helper.IsRewardable(1));
        Assert.False(helper.IsRewardable(3));
        Assert.True(helper.HasDailyReward);
        Assert.Equal(2001, helper.LatestAvaliableTrialConfig(2).internalId);
        Assert.Equal(1004, helper.LatestAvaliableTrialConfig(1).internalId);
        Assert.Null(helper.LatestAvaliableTrialConfig(4));
        Assert.Equal(1003, helper.MaxAvaliableTrialConfig(1, 1).internalId);
        Assert.Equal(1004, helper.MaxAvaliableTrialConfig(1, 2).internalId);
        Assert.True(helper.IsLastBattleOfLevel(1003));
        Assert.False(helper.IsLastBattleOfLevel(1004));
        Assert.True(helper.IsLastBattleOfGroup(1005));
        Assert.False(helper.IsLastBattleOfGroup(1003));

        helper.UpdateLastNumber(1002);
        Assert.Equal(3, helper.GetCompleteNumbers(1L));
        helper.UpdateLastNumber(1005);
        Assert.Equal(1005, helper.LatestAvaliableTrialConfig(1).internalId);
        Assert.Equal(2, helper.LatestLevelConfig(1).level);
    }

    [Fact]
    public void MonstersAndChestsFollowTheClearCount()
    {
        GameServer server = Start();
        server.SetReply("Merlin:getBattleStatus", true, Utils.Hash("rewardedBattles", new ArrayList { 1001, "x" }));
        object reply = null;
        helper.RequestBattleStatus(1, r => reply = r);
        Assert.NotNull(reply);
        Assert.Equal(MerlinMonsterStatus.defeated, helper.GetMonsterStatus(1003));
        Assert.Equal(MerlinMonsterStatus.can_attack, helper.GetMonsterStatus(1004));
        Assert.Equal(MerlinMonsterStatus.locked, helper.GetMonsterStatus(1005));
        Assert.Equal(MerlinChestStatus.claimed, helper.GetChestStatus(1001));
        Assert.Equal(MerlinChestStatus.can_claim, helper.GetChestStatus(1002));
        Assert.Equal(MerlinChestStatus.not_ready, helper.GetChestStatus(1004));
        Assert.True(helper.HasUnclaimedChest(1, 1));
        Assert.False(helper.HasUnclaimedChest(1, 2));
        Assert.True(helper.HasUnclaimedChest(1, 1, 2));

        long completed = 0;
        helper.onGroupComplete += g => completed = g;
        helper.UpdateLastNumber(1005);
        Assert.Equal(MerlinMonsterStatus.can_attack, helper.GetMonsterStatus(1005));
        helper.SetGroupComplete(1);
        Assert.Equal(1, completed);
        Assert.True(helper.IsGroupComplete(1));
        Assert.Equal(MerlinMonsterStatus.defeated, helper.GetMonsterStatus(1005));
    }

    [Fact]
    public void CombatCheckInDailyRewardAndOpenDays()
    {
        GameServer server = Start();
        Hashtable afterCombat = Status();
        ((ArrayList)afterCombat["daily"])[2] = Entry(2, 3);
        server.SetReply("Merlin:combat", true, afterCombat);
        object reply = null;
        helper.RequestCombat(2003, r => reply = r);
        Assert.Same(afterCombat, reply);
        Assert.Equal(2003L, (long)server.requests.Last().postData["battleId"]);
        Assert.True(helper.IsGroupComplete(2));

        int changes = 0;
        helper.onMerlinTrialsDataChanged = () => changes++;
        helper.UpdateDailyData(1, true);
        helper.UpdateDailyData(9, true);
        Assert.Equal(2, changes);
        Assert.False(helper.HasDailyReward);

        Assert.False(helper.IsTodayCheckedIn());
        helper.CheckIn();
        Assert.True(helper.IsTodayCheckedIn());
        Assert.True(helper.IsOpenDay(1001));
        Assert.False(helper.IsOpenDay(2001));
        Assert.True(helper.ShouldShowMysteryShop());
    }

    [Fact]
    public void MysteryShopNeedsAPackageAndTimeLeft()
    {
        GameServer server = Start();
        server.SetReply("Merlin:getStatus", true, Status(1005));
        helper.RequestMerlinStatus(null);
        Assert.False(helper.ShouldShowMysteryShop());
        server.SetReply("Merlin:getStatus", true, Status(1003, -1));
        helper.RequestMerlinStatus(null);
        Assert.False(helper.ShouldShowMysteryShop());
    }

    [Fact]
    public void DialogShowsOneCardPerDayWithTodaySelected()
    {
        GameServer server = Start();
        MerlinTrialsDialog dlg = OpenDialog();
        MerlinTrialElement[] cards = dlg._grid.GetComponentsInChildren<MerlinTrialElement>();
        Assert.Equal(4, cards.Length);
        Assert.Equal(new[] { "Sunday", "Monday", "Tuesday", "Thursday" }, cards.Select(c => c._day.text));
        Assert.Equal("Cleared 3/5", cards[1]._rankLable.text);
        Assert.False(cards[1]._maskGO.activeSelf);
        Assert.True(cards[1]._selectGO.activeSelf);
        Assert.True(cards[1]._challenge.GetComponent<UIButton>().isEnabled);
        Assert.False(cards[1]._hint.gameObject.activeSelf);
        Assert.True(cards[1]._dailyChest.activeSelf);
        Assert.Equal(8, cards[1].transform.FindChild("Prefab/VFX/fx_trial_dragon").gameObject.layer);
        Assert.True(cards[0]._maskGO.activeSelf);
        Assert.False(cards[0]._selectGO.activeSelf);
        Assert.Equal("Dragon Trial", dlg._eventName.text);
        Assert.Equal("Completed: 3", dlg._eventCompleteStatus.text);
        Assert.Equal("250", dlg._merlinCoinValue.text);
        Assert.Equal(MerlinTrialsPayload.Instance.MerlinCoinImagePath, dlg._textureMerlinCoin.mainTexture.name);

        EngineLoop.RunFrames(1f);
        Assert.Equal("1h 59m", cards[1]._countdown.text);
        server.SetReply("User:update", true, null, new Hashtable { { "user", new ArrayList { Utils.Hash("uid", TestGame.Uid, "merlin_coin", 300) } } });
        MessageHub.inst.GetPortByAction("User:update").SendRequest(null, null);
        Assert.Equal("300", dlg._merlinCoinValue.text);

        cards[0].OnSelected();
        Assert.True(cards[0]._selectGO.activeSelf);
        Assert.False(cards[1]._selectGO.activeSelf);
        Assert.Equal("Technology Trial", dlg._eventName.text);

        TestGame.Prefab<StoreProbe>("Prefab/UI/DragonKnight/DungeonAncientStoreDialog");
        TestGame.Prefab<RankProbe>("Prefab/UI/MerlinTrials/MerlinTrialsRankDlg");
        TestGame.Prefab<Dialog>("Prefab/UI/MerlinTrials/MerlinTrialsProgressDlg");
        dlg.OnRedeemClick();
        Assert.Equal("merlin_trials_shop", StoreProbe.group);
        dlg.OnTotalRankClick();
        Assert.Equal(MerlinTrialsRankDlg.RankType.TOTAL, RankProbe.param.rankType);
        dlg.OnTrialsProgressClick();
        Assert.Equal(typeof(Dialog), TestGame.Screen<Dialog>().GetType());
        Assert.False(dlg.gameObject.activeSelf);
    }

    [Fact]
    public void ChallengeNeedsTheGroupsStrongholdLevel()
    {
        Start();
        MerlinTrialElement card = OpenDialog(9)._grid.GetComponentsInChildren<MerlinTrialElement>()[1];
        Assert.False(card._challenge.GetComponent<UIButton>().isEnabled);
        Assert.True(card._hint.gameObject.activeSelf);
        Assert.Equal("Requires Stronghold level 10", card._hint.text);
    }

    [Fact]
    public void CardButtonsOpenTheirScreens()
    {
        GameServer server = Start();
        MerlinTrialElement[] cards = OpenDialog()._grid.GetComponentsInChildren<MerlinTrialElement>();
        TestGame.Prefab<MerlinTrialsDetailPopup>("Prefab/UI/MerlinTrials/TrialDetailsPopup");
        cards[1].OnDetailClick();
        Assert.NotNull(TestGame.Screen<MerlinTrialsDetailPopup>());
        Assert.Equal("Merlin:getBenefit", server.requests.Last().action);
        Assert.Equal(1L, (long)server.requests.Last().postData["groupId"]);

        TestGame.Prefab<RankProbe>("Prefab/UI/MerlinTrials/MerlinTrialsRankDlg");
        cards[2].OnRankClick();
        Assert.Equal(MerlinTrialsRankDlg.RankType.SINGLE, RankProbe.param.rankType);
        Assert.Equal(2, RankProbe.param.groupId);

        TestGame.Prefab<LevelProbe>("Prefab/UI/MerlinTrials/MelinTrialLevelDlg");
        cards[3].OnCheckClick();
        Assert.Equal("This trial is already open.", UIManager.inst.toast.label.text);
        Assert.Null(TestGame.Screen<LevelProbe>());
        cards[2].OnCheckClick();
        Assert.Equal(2, LevelProbe.index);
        cards[1].OnChallengeClick();
        Assert.Equal(1, LevelProbe.index);
        Assert.False(UIManager.inst.Cloud.gameObject.activeSelf);

        TestGame.Prefab<RewardProbe>("Prefab/UI/MerlinTrials/MerlinTrialsRewardPopup");
        cards[1].OnDailyChestClick();
        Assert.Equal(1003, RewardProbe.param.merlinMainInfo.internalId);
        Assert.Equal(3, RewardProbe.param.challengeCount);
        Assert.Equal(1, RewardProbe.param.dayOfWeek);
        RewardProbe.param.onRewardClaimedSuccess();
        Assert.False(cards[1]._dailyChest.activeSelf);
    }

    [Fact]
    public void TrialTablesKeepBattleOrderAndDays()
    {
        TestGame.Start();
        ConfigManager.inst.BuildDB("merlin_trials_main", ConfigTests.Table(new[] { "trial_id", "layer_id", "number", "iap_ids" },
            9002, new object[] { 9, 90, 2, "7,8" }, 9001, new object[] { 9, 90, 1, "" }, 9003, new object[] { 9, 91, 3, "" }));
        ConfigMerlinTrialsMain main = ConfigManager.inst.DB_MerlinTrialsMain;
        Assert.Equal(new long[] { 9001, 9002, 9003 }, main.GetAllByGroup(9).Select(b => b.internalId));
        Assert.Equal(new long[] { 7, 8 }, main.Get(9002).IapIdArray);
        Assert.Equal(3, main.GetMaxNumByGroupId(9));
        Assert.Null(main.GetByNumber(9, 4));
        Assert.Null(main.GetAllByLayerId(9, 92));
        ConfigMerlinTrialsGroup groups = ConfigManager.inst.DB_MerlinTrialsGroup;
        Assert.Equal(new long[] { 4, 8 }, groups.Day2Group(0).OrderBy(g => g));
        Assert.Equal(1, groups.Group2Day(1));
        Assert.Equal(-1, groups.Group2Day(99));
        Assert.Equal(8, groups.Get("merlin_trial_avalon_artifact").internalId);
        Assert.Equal(102, ConfigManager.inst.DB_MerlinTrialsLayer.GetLayerId(1, 2));
    }
}
