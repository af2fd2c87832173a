/*
 * Exercises MerlinTrialsHelper and the trial screens built on it. Start logs in at a given
 * stronghold level, scripts Merlin:getStatus with Status, then asks the helper for status, so its
 * daily list, shop and coin values are filled before any screen opens. The helper is one shared
 * instance, so each Start replaces the state left by earlier runs. Screens the tests only need to
 * see opened are registered as probe subclasses; their OnOpen records the parameter in the shared
 * opened field and builds nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class MerlinTests
{
    private static readonly MerlinTrialsHelper helper = MerlinTrialsHelper.inst;

    /// <summary>
    /// One day of the daily list: a single-key table from the group id as a string to its clear
    /// count and rewardable flag.
    /// </summary>
    private static Hashtable Entry(int group, int number, int rewardable = 0)
    {
        return new Hashtable { { group.ToString(), Utils.Hash("number", number, "rewardable", rewardable, "rank", 5) } };
    }

    // Monday (day 1): technology on Sunday, dragon 3 of 5 with its daily reward today and again on
    // Thursday, equipment untouched on Tuesday.
    private static Hashtable Status(long shopBattle = 1003, long shopExpiresIn = 600, int day = 1)
    {
        // The list runs from Sunday, and the empty table is Wednesday, which has no trial, so the
        // helper ends up with days 0, 1, 2 and 4. The deadline is 7200 s after start.
        return Utils.Hash("day", day, "deadline", TestGame.StartTime + 7200,
            "shop", Utils.Hash("expires", TestGame.StartTime + shopExpiresIn, "battleId", shopBattle),
            "daily", new ArrayList { Entry(4, 0), Entry(1, 3, 1), Entry(2, 0), new Hashtable(), Entry(1, 3) });
    }

    private static Hashtable User(int merlinCoin)
    {
        // Extra reply data that sets the player's merlin coin, which the dialog's coin label
        // shows.
        return new Hashtable { { "user", new ArrayList { Utils.Hash("uid", TestGame.Uid, "merlin_coin", merlinCoin) } } };
    }

    // The login's city row gives the stronghold level; the dragon trial needs 10.
    private static GameServer Start(int strongholdLevel = 10, int day = 1, params Hashtable[] otherCities)
    {
        GameServer server = TestGame.Start(null, strongholdLevel, otherCities);
        server.SetReply("Merlin:getStatus", true, Status(day: day), User(250));
        // RequestMerlinStatus sends getStatus and fills the helper from the reply; the null
        // callback means nobody else is told.
        helper.RequestMerlinStatus(null);
        return server;
    }

    // The parameter the last opened stand-in screen was given.
    private static UIControler.UIParameter opened;
    /// <summary>
    /// Each probe overrides OnOpen without calling the base, so the screen shows nothing and only
    /// stores its parameter.
    /// </summary>
    private class RankProbe : MerlinTrialsRankDlg { public override void OnOpen(UIParameter p) { opened = p; } }
    private class StoreProbe : DungeonAncientStoreDialog { public override void OnOpen(UIParameter p) { opened = p; } }
    private class LevelProbe : MerlinTrialsLevelDialog { public override void OnOpen(UIParameter p) { opened = p; } }
    private class RewardProbe : MerlinTrialsRewardPopup { public override void OnOpen(UIParameter p) { opened = p; } }
    private class ReportProbe : MerlinTrialsWarReportPopup { public override void OnOpen(UIParameter p) { opened = p; } }

    private static bool Shown(Component screen, string child)
    {
        return screen.transform.FindChild(child).gameObject.activeSelf;
    }

    private static string Label(Component screen, string child)
    {
        return screen.transform.FindChild(child).GetComponent<UILabel>().text;
    }

    // AssetManager keeps the first prefab of a path, so every test registers this one alike.
    private static void DetailPrefab()
    {
        // The popup's _template gets nameLabel and valueLabel children; benefit rows are cloned
        // from it and read through Label.
        GameObject template = TestGame.Prefab<MerlinTrialsDetailPopup>("Prefab/UI/MerlinTrials/TrialDetailsPopup", "_tableTitle", typeof(UILabel))
            .GetComponent<MerlinTrialsDetailPopup>()._template;
        new GameObject("valueLabel").AddComponent<UILabel>().transform.SetParent(template.transform);
        new GameObject("nameLabel").AddComponent<UILabel>().transform.SetParent(template.transform);
    }

    private static MerlinTrialElement[] OpenDialog()
    {
        Assert.NotNull(Oscillator.Instance);
        TestGame.Prefab<MerlinTrialsDialog>("Prefab/UI/MerlinTrials/MerlinTrialsDialog", "_challenge", typeof(UIButton));
        UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsDialog", null, true, true, true);
        // Cards come in daily list order: Sunday, Monday, Tuesday, Thursday.
        return TestGame.Screen<MerlinTrialsDialog>()._grid.GetComponentsInChildren<MerlinTrialElement>();
    }

    [Fact]
    public void StatusGivesDailyProgressAndTheBattleToFight()
    {
        Start();
        // The empty Wednesday entry is skipped, leaving four infos, with Sunday counted as day 0.
        Assert.Equal(new long[] { 4, 1, 2, 1 }, helper._dailyInfos.Select(i => i.groupId));
        Assert.Equal(new[] { 0, 1, 2, 4 }, helper._dailyInfos.Select(i => i.day));
        // The int and long overloads of GetCompleteNumbers agree: group 1 has 3 clears.
        Assert.Equal(3, helper.GetCompleteNumbers(1));
        Assert.Equal(0, helper.GetCompleteNumbers(2L));
        Assert.True(helper.IsRewardable(1));
        // After 3 clears group 1's next trial is 1004, while untouched group 2 starts at 2001.
        // MaxAvaliableTrialConfig caps by level: level 1 ends at 1003 and the group at 1005.
        Assert.Equal(2001, helper.LatestAvaliableTrialConfig(2).internalId);
        Assert.Equal(1004, helper.LatestAvaliableTrialConfig(1).internalId);
        Assert.Equal(1003, helper.MaxAvaliableTrialConfig(1, 1).internalId);
        Assert.Equal(1004, helper.MaxAvaliableTrialConfig(1, 2).internalId);
        Assert.True(helper.IsLastBattleOfLevel(1003));
        Assert.True(helper.IsLastBattleOfGroup(1005));

        // Reporting an earlier battle, 1002, leaves the count at 3.
        helper.UpdateLastNumber(1002);
        Assert.Equal(3, helper.GetCompleteNumbers(1L));
    }

    [Fact]
    public void MonstersAndChestsFollowTheClearCount()
    {
        GameServer server = Start();
        // Besides 1001 the list holds a non-number; no error is thrown and only 1001 is taken as
        // claimed.
        server.SetReply("Merlin:getBattleStatus", true, Utils.Hash("rewardedBattles", new ArrayList { 1001, "x" }));
        helper.RequestBattleStatus(1, null);
        // With 3 clears, 1003 is defeated, 1004 is next and 1005 is locked. Chest 1004 isn't ready
        // because its battle isn't won. Level 1 still has won but unclaimed chests, level 2 none.
        Assert.Equal(MerlinMonsterStatus.defeated, helper.GetMonsterStatus(1003));
        Assert.Equal(MerlinMonsterStatus.can_attack, helper.GetMonsterStatus(1004));
        Assert.Equal(MerlinMonsterStatus.locked, helper.GetMonsterStatus(1005));
        Assert.Equal(MerlinChestStatus.claimed, helper.GetChestStatus(1001));
        Assert.Equal(MerlinChestStatus.not_ready, helper.GetChestStatus(1004));
        Assert.True(helper.HasUnclaimedChest(1, 1));
        Assert.False(helper.HasUnclaimedChest(1, 2));

        long completed = 0;
        helper.onGroupComplete += g => completed = g;
        // UpdateLastNumber(1005) only makes 1005 attackable. SetGroupComplete marks it defeated
        // and raises onGroupComplete with the group id.
        helper.UpdateLastNumber(1005);
        Assert.Equal(MerlinMonsterStatus.can_attack, helper.GetMonsterStatus(1005));
        helper.SetGroupComplete(1);
        Assert.Equal(1, completed);
        Assert.Equal(MerlinMonsterStatus.defeated, helper.GetMonsterStatus(1005));
    }

    [Fact]
    public void CombatCheckInDailyRewardOpenDaysAndShop()
    {
        GameServer server = Start();
        // A copy of the status where group 2's entry has 3 clears. Combat hands the raw reply to
        // the callback and the helper takes the new progress.
        Hashtable afterCombat = Status();
        ((ArrayList)afterCombat["daily"])[2] = Entry(2, 3);
        server.SetReply("Merlin:combat", true, afterCombat);
        object reply = null;
        helper.RequestCombat(2003, r => reply = r);
        Assert.Same(afterCombat, reply);
        Assert.True(helper.IsGroupComplete(2));

        int changes = 0;
        // The listener is assigned, not added, so it replaces any earlier one. Both
        // UpdateDailyData calls raise it, even the one for group 9, which isn't in the list;
        // clearing group 1's flag leaves no daily reward.
        helper.onMerlinTrialsDataChanged = () => changes++;
        Assert.True(helper.HasDailyReward);
        helper.UpdateDailyData(1, true);
        helper.UpdateDailyData(9, true);
        Assert.Equal(2, changes);
        Assert.False(helper.HasDailyReward);

        Assert.False(helper.IsTodayCheckedIn());
        helper.CheckIn();
        Assert.True(helper.IsTodayCheckedIn());
        // 1001 is in today's group and is open; 2001 belongs to Tuesday's group.
        Assert.True(helper.IsOpenDay(1001));
        Assert.False(helper.IsOpenDay(2001));

        Assert.True(helper.ShouldShowMysteryShop());
        // A shop tied to the locked battle 1005, or one whose expiry is a second before start,
        // isn't shown.
        foreach (Hashtable status in new[] { Status(1005), Status(1003, -1) })
        {
            server.SetReply("Merlin:getStatus", true, status);
            helper.RequestMerlinStatus(null);
            Assert.False(helper.ShouldShowMysteryShop());
        }
    }

    [Fact]
    public void DialogShowsOneCardPerDayWithTodaySelected()
    {
        GameServer server = Start();
        MerlinTrialElement[] cards = OpenDialog();
        MerlinTrialsDialog dlg = TestGame.Screen<MerlinTrialsDialog>();
        // Wednesday's empty entry gives no card. Monday, today, is selected and can be challenged,
        // and the earlier Sunday card is masked.
        Assert.Equal(new[] { "Sunday", "Monday", "Tuesday", "Thursday" }, cards.Select(c => c._day.text));
        Assert.Equal("Cleared 3/5", cards[1]._rankLable.text);
        Assert.True(cards[1]._selectGO.activeSelf);
        Assert.True(cards[1]._challenge.GetComponent<UIButton>().isEnabled);
        GameObject effect = cards[1].transform.FindChild("Prefab/VFX/fx_trial_dragon").gameObject;
        Assert.True(effect.activeSelf && effect.layer == 8);
        Assert.True(cards[0]._maskGO.activeSelf);
        Assert.Equal("Dragon Trial", dlg._eventName.text);
        Assert.Equal("Completed: 3", dlg._eventCompleteStatus.text);
        Assert.Equal("250", dlg._merlinCoinValue.text);

        EngineLoop.RunFrames(1f);
        // One second into the 7200 s deadline the countdown reads 1h 59m.
        Assert.Equal("1h 59m", cards[1]._countdown.text);
        // A pushed user update with 300 coins refreshes the coin label while the dialog stays
        // open.
        server.SetReply("User:update", true, null, User(300));
        MessageHub.inst.GetPortByAction("User:update").SendRequest(null, null);
        Assert.Equal("300", dlg._merlinCoinValue.text);

        cards[0].OnSelected();
        Assert.False(cards[1]._selectGO.activeSelf);
        Assert.Equal("Technology Trial", dlg._eventName.text);

        // The shop and rank probes record their parameters; the progress screen is a plain Dialog
        // and is only checked to open.
        TestGame.Prefab<StoreProbe>("Prefab/UI/DragonKnight/DungeonAncientStoreDialog");
        TestGame.Prefab<RankProbe>("Prefab/UI/MerlinTrials/MerlinTrialsRankDlg");
        TestGame.Prefab<Dialog>("Prefab/UI/MerlinTrials/MerlinTrialsProgressDlg");
        dlg.OnRedeemClick();
        Assert.Equal("merlin_trials_shop", ((DungeonAncientStoreDialog.Parameter)opened).group);
        dlg.OnTotalRankClick();
        Assert.Equal(MerlinTrialsRankDlg.RankType.TOTAL, ((MerlinTrialsRankDlg.Parameter)opened).rankType);
        dlg.OnTrialsProgressClick();
        Assert.Equal(typeof(Dialog), TestGame.Screen<Dialog>().GetType());

        // Wednesday has no trial: no card is selected.
        Start(10, 3);
        Assert.DoesNotContain(OpenDialog(), c => c._selectGO.activeSelf);
    }

    [Fact]
    public void ChallengeNeedsTheGroupsStrongholdLevel()
    {
        // Tuesday's equipment trial needs 15, Sunday's technology trial 20.
        Start(16, 2);
        // Index 2 is Tuesday's card: level 16 meets its 15, so challenge is enabled and no hint
        // shows.
        MerlinTrialElement card = OpenDialog()[2];
        Assert.True(card._challenge.GetComponent<UIButton>().isEnabled);
        Assert.False(card._hint.gameObject.activeSelf);

        // Another player's city row, at 40, leaves the player's level as it is.
        Start(16, 0, Utils.Hash("uid", TestGame.Uid + 1, "stronghold_level", 40));
        // Day 0 makes Sunday current; at level 16 its requirement of 20 fails, so the button is
        // disabled and the hint names 20.
        card = OpenDialog()[0];
        Assert.False(card._challenge.GetComponent<UIButton>().isEnabled);
        Assert.Equal("Requires Stronghold level 20", card._hint.text);
        Assert.True(card._hint.gameObject.activeSelf);
    }

    [Fact]
    public void CardButtonsOpenTheirScreens()
    {
        GameServer server = Start();
        MerlinTrialElement[] cards = OpenDialog();
        DetailPrefab();
        // Detail sends the card's weekday, 4 for Thursday, as the popup opens.
        cards[3].OnDetailClick();
        Assert.Equal(4, server.requests.Last().postData["day"]);

        TestGame.Prefab<RankProbe>("Prefab/UI/MerlinTrials/MerlinTrialsRankDlg");
        cards[2].OnRankClick();
        Assert.Equal(2, ((MerlinTrialsRankDlg.Parameter)opened).groupId);

        TestGame.Prefab<LevelProbe>("Prefab/UI/MerlinTrials/MelinTrialLevelDlg");
        // Check on Tuesday's card opens the level screen at index 2, and Challenge on Monday's at
        // index 1. Thursday's Check only gives a toast and opens no screen, so opened still holds
        // index 1.
        cards[2].OnCheckClick();
        Assert.Equal(2, ((MerlinTrialsLevelDialog.Parameter)opened).currentIndex);
        cards[1].OnChallengeClick();
        Assert.Equal(1, ((MerlinTrialsLevelDialog.Parameter)opened).currentIndex);
        cards[3].OnCheckClick();
        Assert.Equal("This trial is already open.", UIManager.inst.toast.label.text);
        Assert.Equal(1, ((MerlinTrialsLevelDialog.Parameter)opened).currentIndex);

        TestGame.Prefab<RewardProbe>("Prefab/UI/MerlinTrials/MerlinTrialsRewardPopup");
        // The daily chest opens the reward popup for today's latest trial, 1003; calling its
        // success callback hides the chest.
        cards[1].OnDailyChestClick();
        MerlinTrialsRewardPopup.Parameter reward = (MerlinTrialsRewardPopup.Parameter)opened;
        Assert.Equal(1003, reward.merlinMainInfo.internalId);
        reward.onRewardClaimedSuccess();
        Assert.False(cards[1]._dailyChest.activeSelf);
    }

    [Fact]
    public void DetailPopupListsBenefitsByPriorityAndPagesThroughDays()
    {
        GameServer server = Start();
        // Values come as strings per group and stat, and equipment's only value is zero. Rows
        // follow the order attack, defense, march size rather than the reply's order: 0.1 shows as
        // +10%, 0.25 as +25%, 500 as +500, and speed gets no row.
        server.SetReply("Merlin:getBenefit", true, Utils.Hash("benefits", Utils.Hash(
            "dragon", Utils.Hash("defense", "0.25", "march_size", "500", "attack", "0.1", "speed", "5"), "equipment", Utils.Hash("march_size", "0"))));
        DetailPrefab();
        UIManager.inst.OpenPopup("MerlinTrials/TrialDetailsPopup", new MerlinTrialsDetailPopup.Parameter { index = 1 });
        MerlinTrialsDetailPopup popup = TestGame.Screen<MerlinTrialsDetailPopup>();
        Assert.Equal(1, server.requests.Last().postData["day"]);
        Transform table = popup._table.transform;
        Assert.Equal(4, table.childCount);
        Assert.Equal("Military", table.GetChild(0).GetComponent<UILabel>().text);
        Assert.Equal(new[] { "Troop Attack", "+10%", "Troop Defense", "+25%", "March Size", "+500" }, new[] { 1, 2, 3 }.SelectMany(i =>
            new[] { Label(table.GetChild(i), "nameLabel"), Label(table.GetChild(i), "valueLabel") }));
        // The popup's effect goes under _texture on layer 9.
        Assert.Equal(9, popup._texture.transform.FindChild("Prefab/VFX/fx_trial_dragon_detail").gameObject.layer);
        Assert.True(popup._larrow.activeSelf && popup._rarrow.activeSelf);
        GameObject attack = table.GetChild(1).gameObject;

        // Paging through the days covered by the one benefit reply sends no further request, as
        // the count checked later shows.
        int asked = server.requests.Count;
        // Tuesday's equipment group has only a zero value: Inactive, no benefit rows and no
        // effect.
        popup.OnRightClick();
        Assert.True(popup._noBenefits.activeSelf);
        Assert.Equal("Inactive", popup._tip.text);
        Assert.Equal(0, popup._texture.transform.childCount);
        popup.OnRightClick();
        // The same group again: the title row first, then the pooled rows in Priority order.
        Assert.Equal(new[] { "Military", "Troop Attack", "Troop Defense", "March Size" }, Enumerable.Range(0, table.childCount)
            .Select(table.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.FindChild("nameLabel") == null ? c.GetComponent<UILabel>().text : Label(c, "nameLabel")));
        // The rows are reused: the attack row is the same object as before paging.
        Assert.Same(attack, table.GetChild(1).gameObject);
        popup.OnRightClick();
        // At the last day the right arrow hides; three left clicks reach Sunday, where the left
        // arrow hides and the request names group 4.
        Assert.False(popup._rarrow.activeSelf);
        Assert.Equal(asked, server.requests.Count);
        popup.OnLeftClick();
        popup.OnLeftClick();
        popup.OnLeftClick();
        Assert.False(popup._larrow.activeSelf);
        Assert.Equal(4L, server.requests.Last().postData["groupId"]);
        popup.OnCloseClick();
        Assert.True(popup == null);
    }

    private static MerlinTrialsChestPopup OpenChest(MerlinChestStatus status, System.Action<bool> collected = null)
    {
        TestGame.Prefab<MerlinTrialsChestPopup>("Prefab/UI/MerlinTrials/MerlinTrialsChestPopup");
        UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsChestPopup", new MerlinTrialsChestPopup.Parameter
        {
            merlinMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(1002), chestStatus = status, onChestCollected = collected
        });
        return TestGame.Screen<MerlinTrialsChestPopup>();
    }

    [Fact]
    public void ChestPopupClaimsOnlyAClaimableChest()
    {
        GameServer server = Start();
        MerlinTrialsChestPopup chest = OpenChest(MerlinChestStatus.not_ready);
        Assert.False(Shown(chest, "_buttonCollect"));
        chest.OnClosePressed();

        List<bool> results = new List<bool>();
        // A failed claim reports false and keeps the popup open.
        server.SetReply("Merlin:claimBattleReward", false, Utils.Hash("rewardedBattles", new ArrayList { 1001 }));
        chest = OpenChest(MerlinChestStatus.can_claim, results.Add);
        chest.OnCollectPressed();
        Assert.False(chest == null);
        Assert.Equal(MerlinChestStatus.claimed, helper.GetChestStatus(1001));
        // Success sends battle 1002, closes the popup, shows a toast and reports true; chest 1002
        // is then claimed.
        server.SetReply("Merlin:claimBattleReward", true, Utils.Hash("rewardedBattles", new ArrayList { 1001, 1002 }));
        chest.OnCollectPressed();
        Assert.Equal(1002L, server.requests.Last().postData["battleId"]);
        Assert.True(chest == null);
        Assert.Equal("Rewards collected!", UIManager.inst.toast.label.text);
        Assert.Equal(new[] { false, true }, results);
        Assert.Equal(MerlinChestStatus.claimed, helper.GetChestStatus(1002));

        // An already claimed chest shows the same toast without sending any request.
        int sent = server.requests.Count;
        UIManager.inst.toast.label.text = "";
        OpenChest(MerlinChestStatus.claimed).OnCollectPressed();
        Assert.Equal("Rewards collected!", UIManager.inst.toast.label.text);
        Assert.Equal(sent, server.requests.Count);
    }

    [Fact]
    public void HistoryPopupListsWarLogsAndOpensAReport()
    {
        GameServer server = Start();
        // A win on 1004 and a loss on 2002. Each slot names the trial and its level and number
        // within the level; 1004 reads as level 2 trial 1.
        server.SetReply("Merlin:getWarLogs", true, Utils.Hash("logs", new ArrayList
        {
            Utils.Hash("log_id", 7, "main_id", 1004, "time", TestGame.StartTime, "win", 1),
            Utils.Hash("log_id", 8, "main_id", 2002, "time", TestGame.StartTime + 60, "win", 0)
        }));
        TestGame.Prefab<MerlinTrialsHistoryPopup>("Prefab/UI/MerlinTrials/MerlinTrialsHistoryPopup", "_itemPrefab", typeof(MerlinTrialsHistorySlot));
        UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsHistoryPopup", null);
        MerlinTrialsHistoryPopup popup = TestGame.Screen<MerlinTrialsHistoryPopup>();
        MerlinTrialsHistorySlot[] slots = popup.GetComponentsInChildren<MerlinTrialsHistorySlot>();
        Assert.Equal("11-14 22:13:20 Dragon Trial: won level 2 trial 1", Label(slots[0], "_labelWin"));
        Assert.Equal("11-14 22:14:20 Equipment Trial: lost level 1 trial 2", Label(slots[1], "_labelLost"));
        // Win and loss use separate labels, and only the matching one shows.
        Assert.True(Shown(slots[0], "_labelWin") && !Shown(slots[1], "_labelWin"));
        Assert.False(Shown(popup, "_objNoHistory"));

        Hashtable report = new Hashtable();
        server.SetReply("Merlin:getWarLog", true, Utils.Hash("detail", report));
        TestGame.Prefab<ReportProbe>("Prefab/UI/MerlinTrials/MerlinTrialsWarReportPopup");
        // Detail fetches the log by its id and passes the reply's detail table to the report
        // screen as the same object.
        slots[1].OnDetailPress();
        Assert.Equal(8L, server.requests.Last().postData["logId"]);
        Assert.Same(report, ((MerlinTrialsWarReportPopup.Parameter)opened).mailData);

        popup.OnClosePress();
        // An empty log list gives no slots and shows the no history node.
        server.SetReply("Merlin:getWarLogs", true, Utils.Hash("logs", new ArrayList()));
        UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsHistoryPopup", null);
        popup = TestGame.Screen<MerlinTrialsHistoryPopup>();
        Assert.Empty(popup.GetComponentsInChildren<MerlinTrialsHistorySlot>());
        Assert.True(Shown(popup, "_objNoHistory"));
    }

    [Fact]
    public void LevelCompletePopupNamesTheGroupAndCloses()
    {
        TestGame.Start();
        TestGame.Prefab<MerlinTrialsLevelCompletePopup>("Prefab/UI/MerlinTrials/MerlinTrialsLevelCompletePopup");
        // Closing and confirming both destroy the popup.
        foreach (bool confirm in new[] { false, true })
        {
            UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsLevelCompletePopup", new MerlinTrialsLevelCompletePopup.Parameter { groupId = 2 });
            MerlinTrialsLevelCompletePopup popup = TestGame.Screen<MerlinTrialsLevelCompletePopup>();
            Assert.Equal("All Equipment Trial challenges complete", popup._descrption.text);
            if (confirm) popup.OnConfirmClick(); else popup.OnCloseClick();
            Assert.True(popup == null);
        }
    }

    [Fact]
    public void ExchangeTabsKeepOneSelected()
    {
        TestGame.Start();
        GameObject tabs = new GameObject("tabs");
        // Each tab is a placeholder whose _labelSelected is moved under a new child named
        // selected, so Shown can read the selected state from that node.
        MerlinTrialsExchangeCatalog[] tab = new[] { "all", "gem" }.Select(category =>
        {
            GameObject go = Object.Instantiate(Placeholder.Build(typeof(MerlinTrialsExchangeCatalog)));
            go.transform.SetParent(tabs.transform);
            GameObject selected = new GameObject("selected");
            selected.transform.SetParent(go.transform);
            go.transform.FindChild("_labelSelected").SetParent(selected.transform);
            go.GetComponent<MerlinTrialsExchangeCatalog>().SetData(category);
            return go.GetComponent<MerlinTrialsExchangeCatalog>();
        }).ToArray();
        Assert.Equal("All", Label(tab[0], "_labelUnselected"));
        Assert.True(Shown(tab[0], "selected") && !Shown(tab[1], "selected"));
        List<string> reported = new List<string>();
        tab[1].OnCategoryClicked = reported.Add;
        // Clicking the tab twice reports its category once, selects it and turns the other tab
        // off.
        tab[1].OnCategoryClick();
        tab[1].OnCategoryClick();
        Assert.True(Shown(tab[1], "selected") && !Shown(tab[0], "selected"));
        Assert.Equal(new[] { "gem" }, reported);
    }
}
