/*
 * Drives the alliance war ore screens against the test server. Each test seeds local DB tables and
 * canned server replies through Start, opens the distribution popup through Open, and reads the
 * labels on its alliance and building rows. Apply sends rows through DBManager.UpdateDatas the
 * same way a server payload would, so a later Apply changes rows that are already on screen.
 * Detail popups are reached only by firing a row's info button through OpenDetail, which keeps the
 * click wiring under test. Start must run before Open, because it registers the prefabs and
 * replies that the popups use when they open.
 */
using System.Collections;
using System.Linq;
using DB;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class OreTests
{
    /// <summary>
    /// Start registers the prefab under this path and Open opens it by the same path, so the two
    /// always agree.
    /// </summary>
    private const string DistributionPath = "AllianceWar/AllianceWarOreDistributionPopup";

    /// <summary>
    /// Wraps the rows into the table-keyed Hashtable that UpdateDatas takes. The tests rely on a
    /// later call for an existing id changing a row that is already displayed.
    /// </summary>
    private static void Apply(string table, params Hashtable[] rows)
    {
        DBManager.inst.UpdateDatas(new Hashtable { { table, new ArrayList(rows) } });
    }

    /// <summary>
    /// x is 100 + id, so each fortress gets its own tile. Fortress 1 sits at K:5 X:101 Y:200, which
    /// the coordinate label check expects.
    /// </summary>
    private static Hashtable Fortress(int id, long alliance, int config, string state, int ore, long owner)
    {
        return Utils.Hash("fortress_id", id, "alliance_id", alliance, "config_id", config, "state", state, "ac_ore", ore,
            "ac_owner_alliance_id", owner, "k", 5, "x", 100 + id, "y", 200);
    }

    /// <summary>
    /// Temple rows have no coordinates or id of their own. They are found and updated by
    /// alliance_id, so each alliance has one temple.
    /// </summary>
    private static Hashtable Temple(long alliance, int ore, long owner)
    {
        return Utils.Hash("alliance_id", alliance, "config_id", 6004, "state", "built", "ac_ore", ore, "ac_owner_alliance_id", owner);
    }

    /// <summary>
    /// The distribution list shows alliance_name and kingdom together, for example "Lions #5".
    /// </summary>
    private static Hashtable Rank(long id, string name, int kingdom, int symbol, int score, int ore)
    {
        return Utils.Hash("alliance_id", id, "alliance_name", name, "kingdom", kingdom, "alliance_symbol", symbol, "score", score, "ore", ore);
    }

    // Our alliance 77: fortress 1 held by 88 (600 ore), fortress 2 building (200), temple (400);
    // alliance 88: fortress 3 held by us (1000), temple (200). The war fights unless preparing.
    private static GameServer Start(bool preparing = false)
    {
        GameServer server = TestGame.Start();
        AllianceWarActivityData war = ActivityManager.Intance.allianceWar;
        war.GroupDataList.Add(new AllianceWarGroupData());
        // Fighting starts 100 seconds before the test clock, or 1000 seconds after it when
        // preparing. While preparing, the popups drop the score gain and the Attack/Defend text.
        war.FightStartTime = TestGame.StartTime + (preparing ? 1000 : -100);
        war.FightEndTime = TestGame.StartTime + 5000;
        Apply("user", Utils.Hash("uid", TestGame.Uid, "ac_alliance_id", TestGame.AllianceId));
        Apply("alliance_fortress", Fortress(1, 77, 6001, "built", 600, 88), Fortress(2, 77, 6002, "building", 200, 0), Fortress(3, 88, 6001, "built", 1000, 77));
        Apply("alliance_temple", Temple(77, 400, 0), Temple(88, 200, 0));
        // The reply order is Bears, Lions, Wolves, but the list is expected as Wolves, Lions,
        // Bears, so the popup reorders the reply rather than keeping its order.
        server.SetReply("AC:getScoreRank", true, Utils.Hash("rank", new ArrayList
        {
            Rank(99, "Bears", 9, 1, 900, 800), Rank(77, "Lions", 5, 7, 300, 1200), Rank(88, "Wolves", 12, 3, 500, 1200)
        }));
        // Every successful Open sends this request after the rank reply arrives. The same reply
        // serves any alliance.
        server.SetReply("AC:loadGroupOreInfo", true, Utils.Hash("score", 300));
        TestGame.Prefab<AllianceWarOreDistributionPopup>(UIManager.PrefabRoot + DistributionPath);
        TestGame.Prefab<AllianceWarOreDetailPopup>(UIManager.PrefabRoot + "AllianceWar/AllianceWarOreDetailPopup");
        return server;
    }

    /// <summary>
    /// SelectAllianceID picks which alliance's buildings are shown. Passing 0 selects the first
    /// listed row.
    /// </summary>
    private static AllianceWarOreDistributionPopup Open(long selected)
    {
        UIManager.inst.OpenPopup(DistributionPath, new AllianceWarOreDistributionPopup.Parameter { SelectAllianceID = selected });
        return TestGame.Screen<AllianceWarOreDistributionPopup>();
    }

    private static AllianceWarOreDetailPopup OpenDetail(AllianceWarOreBuildingItem row)
    {
        // Calls the button's onClick delegate directly, as a UI click would.
        UIEventListener.Get(row.ButtonInfo.gameObject).onClick(row.ButtonInfo.gameObject);
        return TestGame.Screen<AllianceWarOreDetailPopup>();
    }

    private static string[] Texts<T>(T[] items, System.Func<T, UILabel> label)
    {
        return items.Select(i => label(i).text).ToArray();
    }

    [Fact]
    public void DistributionListsAlliancesAndTheSelectedAlliancesBuildings()
    {
        GameServer server = Start();
        AllianceWarOreDistributionPopup popup = Open(77);
        // The first recorded request is skipped. Opening sends the rank request first and only
        // after it the ore info request for the selected alliance.
        Assert.Equal(new[] { "AC:getScoreRank", "AC:loadGroupOreInfo" }, server.requests.Skip(1).Select(r => r.action));
        Assert.Equal(77L, (long)server.requests.Last().postData["alliance_id"]);
        AllianceWarOreAllianceItem[] alliances = popup.GetComponentsInChildren<AllianceWarOreAllianceItem>();
        Assert.Equal(new[] { "Wolves #12", "Lions #5", "Bears #9" }, Texts(alliances, a => a.LabelName));
        // Lions is at index 1 after the reorder, and it is marked selected because Open(77) asked
        // for it.
        Assert.True(alliances[1].GoSelected.activeSelf);

        AllianceWarOreBuildingItem[] rows = popup.GetComponentsInChildren<AllianceWarOreBuildingItem>();
        // Four rows appear even though alliance 77 has only two fortresses and a temple. The
        // Watchtower row has no data behind it.
        Assert.Equal(new[] { "Fortress I", "Fortress II", "Watchtower", "Temple" }, Texts(rows, r => r.LabelName));
        // Fortress 1 is held by 88, so it is being plundered. Fortress 2 is still "building". The
        // watchtower has no row, so it is not built. The temple's owner is 0, so it is not
        // plundered.
        Assert.Equal(new[] { "Being plundered", "Not complete", "Not built", "No plundering" }, Texts(rows, r => r.LabelState));
        // A fortress plundered by another alliance shows its ore in red with Attack. The
        // unplundered temple shows 400 in the neutral colour with empty rob text.
        Assert.Equal("[ff0000]600[-]", rows[0].LabelSpeed.text);
        Assert.Equal("[ff0000]Attack[-]", rows[0].LabelRobState.text);
        Assert.Equal("[00ff00]Defend[-]", rows[1].LabelRobState.text);
        Assert.Equal("[D2C9A5FF]400[-]", rows[3].LabelSpeed.text);
        Assert.Equal("", rows[3].LabelRobState.text);
        Assert.Equal("K:5 X:101 Y:200", rows[0].LabelCoord.text);
        // A building that is not built is tinted grey and hides its coordinates. Built ones stay
        // white.
        Assert.Equal(Color.grey, rows[2].TexBuilding.color);
        Assert.False(rows[2].LabelCoord.gameObject.activeSelf);
        Assert.Equal(Color.white, rows[0].TexBuilding.color);

        // Raising fortress 2's ore from 200 to 350 redraws the open row in green without reopening
        // the popup.
        Apply("alliance_fortress", Fortress(2, 77, 6002, "building", 350, 0));
        Assert.Equal("[00ff00]350[-]", popup.GetComponentsInChildren<AllianceWarOreBuildingItem>()[1].LabelSpeed.text);

        UIViewport viewport = popup.GetComponentsInChildren<UIViewport>(true)[0];
        AllianceWarOreDetailPopup detail = OpenDetail(rows[0]);
        // The viewport is hidden while the detail popup is open and comes back when the detail
        // popup closes.
        Assert.False(viewport.gameObject.activeSelf);
        detail.OnButtonCloseClicked();
        Assert.True(viewport.gameObject.activeSelf);

        // Selecting Wolves requests alliance 88's ore info and lists their buildings. Their
        // fortress 3 is held by 77, so its speed also shows the -50/60s loss.
        alliances[0].OnItemClick();
        Assert.Equal(88L, (long)server.requests.Last().postData["alliance_id"]);
        Assert.False(alliances[1].GoSelected.activeSelf);
        rows = popup.GetComponentsInChildren<AllianceWarOreBuildingItem>();
        Assert.Equal("Plundered by our alliance", rows[0].LabelState.text);
        Assert.Equal("[ff0000]1000[-]\n(-50/60s)", rows[0].LabelSpeed.text);

        UIEventListener.Get(rows[0].LabelCoord.gameObject).onClick(rows[0].LabelCoord.gameObject);
        // Clicking the coordinate closes the popup. The comparison uses Unity's overloaded == to
        // detect the destroyed object.
        Assert.True(popup == null);
        // The map moves to fortress 3's tile: X = 100 + 3 = 103.
        Assert.Equal(new Coordinate(5, 103, 200), PVPSystem.Instance.Map.CurrentKXY);
    }

    [Fact]
    public void ShowingAgainListsEachBuildingOnce()
    {
        Start();
        AllianceWarOreDistributionPopup popup = Open(77);
        popup.OnHide(null);
        popup.OnShow(null);
        // Hiding and then showing again must rebuild the lists rather than append to them, so the
        // counts stay at 4 buildings and 3 alliances.
        Assert.Equal(4, popup.GetComponentsInChildren<AllianceWarOreBuildingItem>().Length);
        Assert.Equal(3, popup.GetComponentsInChildren<AllianceWarOreAllianceItem>().Length);
    }

    [Fact]
    public void AllianceRowShowsScoreGainAndOneRowIsSelected()
    {
        Start();
        // With Open(0), index 0 is Wolves, the first row after the reorder, and it becomes
        // selected.
        AllianceWarOreAllianceItem[] alliances = Open(0).GetComponentsInChildren<AllianceWarOreAllianceItem>();
        Assert.Equal("1200", alliances[0].LabelOre.text);
        Assert.Equal("500(+600/30s)", alliances[0].LabelScore.text);
        // alliance_symbol 3 from the rank row becomes the sprite name alliance_symbol_3.
        Assert.Equal("alliance_symbol_3", alliances[0].Symbol.symbol.spriteName);
        Assert.True(alliances[0].GoSelected.activeSelf);
        alliances[2].OnItemClick();
        Assert.False(alliances[0].GoSelected.activeSelf);
        Assert.True(alliances[2].GoSelected.activeSelf);
    }

    [Fact]
    public void WhilePreparingRowsShowNoScoreGainNorPlunderText()
    {
        Start(true);
        AllianceWarOreDistributionPopup popup = Open(77);
        // While preparing, Wolves' score shows "0" instead of "500(+600/30s)". The ore speed keeps
        // its red colour, but the rob text is empty.
        Assert.Equal("0", popup.GetComponentsInChildren<AllianceWarOreAllianceItem>()[0].LabelScore.text);
        AllianceWarOreBuildingItem row = popup.GetComponentsInChildren<AllianceWarOreBuildingItem>()[0];
        Assert.Equal("[ff0000]600[-]", row.LabelSpeed.text);
        Assert.Equal("", row.LabelRobState.text);
    }

    [Fact]
    public void DetailShowsOreRateAndScaledBenefitsAndRefreshesEachSecond()
    {
        Start();
        AllianceWarOreDetailPopup detail = OpenDetail(Open(77).GetComponentsInChildren<AllianceWarOreBuildingItem>()[0]);
        // Only the first four labels are checked: the recommended amount, current ore, plunder
        // rate and the advice line.
        UILabel[] labels = detail.GetComponentsInChildren<UILabel>().Take(4).ToArray();
        Assert.Equal(new[] { "Recommended: 400", "Current: 600([FF0000]Overload: 200[-])", "Plunder rate: 30 every 60S", "[de0000]More ore than recommended: attack![-]" },
            labels.Select(l => l.text));
        AllianceWarBenefitItem[] benefits = detail.GetComponentsInChildren<AllianceWarBenefitItem>();
        Assert.Equal(new[] { "Troop Attack +7.5%", "Troop Defense +3.75%", "Troop Attack +12.5%", "Troop Defense +6.25%" },
            benefits.Select(b => b.nameLabel.text + " " + b.valueLabel.text));

        Apply("alliance_fortress", Fortress(1, 77, 6001, "built", 40, 88));
        // Dropping fortress 1 to 40 ore and running one second of frames refreshes every label,
        // including the recommended value.
        EngineLoop.RunFrames(1f);
        Assert.Equal(new[] { "Recommended: 213", "Current: 40", "Plunder rate: 0 every 60S", "[42b52e]Less ore than recommended: defend![-]" },
            labels.Select(l => l.text));
        // The refresh must not add benefit items, so there are still four.
        Assert.Equal(4, detail.GetComponentsInChildren<AllianceWarBenefitItem>().Length);
    }

    [Fact]
    public void BenefitRateIsClampedBetweenZeroAndTwo()
    {
        Start();
        AllianceWarOreDetailPopup detail = OpenDetail(Open(77).GetComponentsInChildren<AllianceWarOreBuildingItem>()[0]);
        // With the arguments 400 and 100, the defender rate bottoms out and shows +0%. The
        // attacker rate caps at two and shows +20% and +10%.
        detail.UpdateDefenderBenefit(400, 100);
        detail.UpdateAttackerBenefit(400, 100);
        Assert.Equal(new[] { "+0%", "+0%", "+20%", "+10%" }, detail.GetComponentsInChildren<AllianceWarBenefitItem>().Select(b => b.valueLabel.text));
    }

    [Fact]
    public void BuildingStateLooksAtOreLossFirstThenBuildState()
    {
        Start();
        // A missing building (null) counts as not constructed.
        Assert.Equal(AllianceWarOreModel.State.NotConstruct, AllianceWarOreModel.GetBuildingState(null));
        AllianceFortressData[] ours = DBManager.inst.DB_AllianceFortress.GetByAllianceId(77).ToArray();
        Assert.Equal(AllianceWarOreModel.State.Fight, AllianceWarOreModel.GetBuildingState(ours[0]));
        Assert.Equal(AllianceWarOreModel.State.Constructing, AllianceWarOreModel.GetBuildingState(ours[1]));
        // Fortress 3 belongs to 88 but is held by 77, which counts as SelfFight.
        Assert.Equal(AllianceWarOreModel.State.SelfFight, AllianceWarOreModel.GetBuildingState(DBManager.inst.DB_AllianceFortress.Get(3)));
        AllianceTempleData temple = DBManager.inst.DB_AllianceTemple.GetByAllianceID(88);
        Assert.Equal(AllianceWarOreModel.State.Constructed, AllianceWarOreModel.GetBuildingState(temple));

        // Changing only the state and the holder merges into the existing temple row. An outside
        // holder (99) yields Fight even though the temple is unfinished.
        Apply("alliance_temple", Utils.Hash("alliance_id", 88, "state", "unComplete", "ac_owner_alliance_id", 99));
        Assert.Equal(AllianceWarOreModel.State.Fight, AllianceWarOreModel.GetBuildingState(temple));
        Assert.Equal("Being plundered", AllianceWarOreModel.GetBuildingStatus(temple));
        // Once the holder is the owning alliance itself, the build state decides, so the result is
        // Uncompleted.
        Apply("alliance_temple", Utils.Hash("alliance_id", 88, "ac_owner_alliance_id", 88));
        Assert.Equal(AllianceWarOreModel.State.Uncompleted, AllianceWarOreModel.GetBuildingState(temple));
        Assert.Equal("Not complete", AllianceWarOreModel.GetBuildingStatus(temple));
    }

    [Fact]
    public void FailedOrEmptyRankListsNothing()
    {
        GameServer server = Start();
        // A failed rank reply leaves the alliance list empty.
        server.SetReply("AC:getScoreRank", false, null);
        AllianceWarOreDistributionPopup popup = Open(77);
        Assert.Empty(popup.GetComponentsInChildren<AllianceWarOreAllianceItem>());
        popup.OnCloseBtnClicked();
        // An empty rank list shows no buildings. In neither case is the ore info request ever
        // sent.
        server.SetReply("AC:getScoreRank", true, Utils.Hash("rank", new ArrayList()));
        Assert.Empty(Open(77).GetComponentsInChildren<AllianceWarOreBuildingItem>());
        Assert.DoesNotContain(server.requests, r => r.action == "AC:loadGroupOreInfo");
    }
}
