/*
 * Checks the kingdom war helpers in WonderUtils and the screens built on them. Each test seeds DB
 * tables for the throne (table "wonder", tower 0) and its towers (table "wonder_tower"), then
 * checks counts, locations, benefit rates, server requests and label text. Start always seeds a
 * user in world 12 and a city in kingdom 12 before any extra tables, so later tables may overwrite
 * those rows. Site places hold_start_time relative to the fixed test clock, so hold-duration rules
 * are checked in whole seconds. Popup tests register a Probe prefab at each path, so the parameter
 * handed to OnOpen can be inspected without the real screens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class WonderTests
{
    /// <summary>
    /// All hold and state times in this file are offsets from this fixed clock.
    /// </summary>
    private const long now = TestGame.StartTime;

    // The player (alliance 77 "Lions") lives in kingdom 12; the tables are DB rows. The shipped game
    // config holds the minimum hold of 3600 and the benefit rates 0.1 for two sites, 0.2 for three.
    private static GameServer Start(params object[] tables)
    {
        GameServer server = TestGame.Start();
        Hashtable payload = new Hashtable
        {
            { "user", new ArrayList { Utils.Hash("uid", TestGame.Uid, "world_id", 12) } },
            { "city", new ArrayList { Utils.Hash("uid", TestGame.Uid, "k", 12) } },
        };
        // The arguments come in pairs: a table name, then a collection of row hashtables for that
        // table.
        for (int i = 0; i < tables.Length; i += 2)
        {
            payload[tables[i]] = new ArrayList((ICollection)tables[i + 1]);
        }
        DBManager.inst.UpdateDatas(payload);
        return server;
    }

    private static Hashtable Site(long world, long tower, long owner, long heldFor, string state = "fighting")
    {
        // heldFor is how many seconds the site has been held at the test clock. state_change_time
        // lies 7200 seconds ahead, which the state popup shows as 02:00:00.
        return Utils.Hash("world_id", world, "tower_id", tower, "owner_alliance_id", owner, "hold_start_time", now - heldFor, "state", state, "state_change_time", now + 7200);
    }

    private class Probe : Popup
    {
        /// <summary>
        /// Static, so a test clears it to null before calling code that may or may not open a
        /// popup.
        /// </summary>
        public static UIParameter last;
        public override void OnOpen(UIParameter orgParam) { last = orgParam; }
    }

    [Fact]
    public void SitesHaveTheirPlacesIdsNamesAndPrefabs()
    {
        Start();
        // Tower 2 sits at 648,1278 in kingdom 0, tower id 5 maps to the throne's own location, and
        // the throne's location maps back to id 0.
        Assert.Equal(new Coordinate(0, 648, 1278), WonderUtils.GetWonderTowerLocation(2));
        Assert.Equal(WonderUtils.GetWonderLocation(), WonderUtils.GetWonderTowerLocation(5));
        // The coordinate 632,1278 is tower 4's tile in kingdom 5.
        Assert.Equal(4, WonderUtils.GetWonderTowerID(new Coordinate(5, 632, 1278)));
        Assert.Equal(0, WonderUtils.GetWonderTowerID(WonderUtils.GetWonderLocation()));
        Assert.Equal("East Tower", WonderUtils.GetWonderTowerName(2));
        // Id 5 has no tower name, so the result is empty.
        Assert.Equal("", WonderUtils.GetWonderTowerName(5));
        Assert.Equal("tower_northern02_01", WonderUtils.GetWonderTowerPrefabName(3));
    }

    [Fact]
    public void CapacityAndTroopLoadsCallBackOnlyOnSuccess()
    {
        GameServer server = Start();
        List<long> got = new List<long>();
        // No reply is registered yet, so the request is sent but the callback never runs.
        WonderUtils.LoadWonderCapacity(5, got.Add);
        Assert.Empty(got);
        Assert.Equal(5L, server.requests.Last().postData["world_id"]);
        server.SetReply("wonder:getWonderCapacity", true, Utils.Hash("capacity", 1200));
        WonderUtils.LoadWonderCapacity(5, got.Add);
        // Tower capacity is answered by the same reply as the throne capacity, which is why 1200
        // appears twice.
        WonderUtils.LoadWonderTowerCapacity(5, 3, got.Add);
        Assert.Equal(3L, server.requests.Last().postData["tower_id"]);
        server.SetReply("wonder:loadWonderData", true, Utils.Hash("capacity", 800));
        WonderUtils.LoadWonderMaxTroopCount(5, got.Add);
        Assert.Equal(5L, server.requests.Last().postData["kingdom_id"]);
        // A successful reply that is not a table still calls back, with 0.
        server.SetReply("wonder:loadWonderTowerData", true, "no table");
        WonderUtils.LoadWonderTowerMaxTroopCount(5, 2, got.Add);
        Assert.Equal(new long[] { 1200, 1200, 800, 0 }, got);
    }

    [Fact]
    public void OccupancyCountsHonourTheMinimumHoldAndGiveTheBenefit()
    {
        // Tower 1 is held 3599 seconds, one short of the 3600 minimum. Tower 2 belongs to 88.
        // Tower 3 has no owner. Tower 4 is held exactly 3600 seconds.
        Start("wonder", new[] { Site(5, 0, 77, 7200) },
            "wonder_tower", new[] { Site(5, 1, 77, 3599), Site(5, 2, 88, 3600), Site(5, 3, 0, 9000), Site(5, 4, 77, 3600) });
        // The current count ignores the minimum hold. Alliance 77 has the throne, tower 1 and
        // tower 4, which makes 3. Owner 0 counts every owned site, which makes 4.
        Assert.Equal(3, WonderUtils.GetWonderCurrentOccupyCount(5, 77));
        Assert.Equal(4, WonderUtils.GetWonderCurrentOccupyCount(5, 0));
        // With the minimum hold applied, 77 keeps the throne and tower 4, which makes 2. Any owner
        // gives the throne, tower 2 and tower 4, which makes 3.
        Assert.Equal(2, WonderUtils.GetWonderOccupyCount(5, 77));
        Assert.Equal(3, WonderUtils.GetWonderOccupyCount(5, 0));
        // Two qualifying sites give the two-site rate of 0.1.
        Assert.Equal(0.1f, WonderUtils.GetKingdomWarBenefitPercentByKingdomId(5, 77));
        LinkerHub.Instance.LHGotoTile(new LPTile { k = 5, x = 1, y = 1 });
        // The argument-free form reads the kingdom the map shows and returns 0.2, the three-site
        // rate, matching the any-owner count of three.
        Assert.Equal(0.2f, WonderUtils.GetKingdomWarBenefitPercent());

        // Tower 1 at y 1270 falls short of the minimum hold. The throne at y 1274 qualifies. Tower
        // 2 is held by 88.
        Assert.False(WonderUtils.IsKingdomWarBenefitAvailable(PVPMapData.MapData.GetTileAt(new Coordinate(5, 640, 1270))));
        Assert.True(WonderUtils.IsKingdomWarBenefitAvailable(PVPMapData.MapData.GetTileAt(new Coordinate(5, 640, 1274))));
        Assert.False(WonderUtils.IsKingdomWarBenefitAvailable(PVPMapData.MapData.GetTileAt(new Coordinate(5, 648, 1278))));
    }

    private static Hashtable March(int id, long uid, string type, int x, bool dragon = false)
    {
        // Every march targets kingdom 5 at y 1274. x decides whether the march points at the
        // throne (640) or somewhere else.
        return Utils.Hash("march_id", id, "uid", uid, "type", type, "with_dragon", dragon, "target_k", 5, "target_x", x, "target_y", 1274, "owner_alliance_id", 77);
    }

    [Fact]
    public void OccupiedByYouAndReinforceChecksFollowTheMarches()
    {
        Hashtable wonder = Site(5, 0, 77, 10);
        // my_troop_id 9 matches the player's march 9, which carries a dragon. Tower 1 has no such
        // field, so it is not occupied by the player.
        wonder["my_troop_id"] = 9;
        Start("wonder", new[] { wonder }, "wonder_tower", new[] { Site(5, 1, 77, 10) },
            "march", new[] { March(9, TestGame.Uid, "wonder_reinforce", 640, true), March(10, 2002, "wonder_reinforce", 640), March(11, 2002, "wonder_reinforce", 600), March(12, 2002, "attack", 640) });
        TileData wonderTile = PVPMapData.MapData.GetTileAt(new Coordinate(5, 640, 1274));
        TileData towerTile = PVPMapData.MapData.GetTileAt(new Coordinate(5, 640, 1270));
        Assert.True(WonderUtils.IsWonderOccupyByYou(wonderTile));
        Assert.True(WonderUtils.IsWonderOccupyByYouWithDragon(wonderTile));
        Assert.False(WonderUtils.IsWonderTowerOccupyByYou(towerTile));
        // March 10 reinforces the throne tile and counts. March 11 aims at x 600, and march 12 is
        // an attack, so neither counts.
        Assert.True(WonderUtils.IsMarchWonderReinforceForYou(DBManager.inst.DB_March.Get(10)));
        Assert.False(WonderUtils.IsMarchWonderReinforceForYou(DBManager.inst.DB_March.Get(11)));
        Assert.False(WonderUtils.IsMarchWonderReinforceForYou(DBManager.inst.DB_March.Get(12)));
    }

    [Fact]
    public void HoldStartTimeWaitsForTheSiteThatMakesTheBenefitCount()
    {
        // Site receives now - 300 as heldFor, so hold_start_time becomes 300. Alliance 77 holds
        // the throne at 300 and towers at 100 and 200. Alliance 88's tower 3 starts at 50.
        Start("wonder", new[] { Site(6, 0, 77, now - 300) },
            "wonder_tower", new[] { Site(6, 1, 77, now - 100), Site(6, 2, 77, now - 200), Site(6, 3, 88, now - 50) });
        // The tower tile yields 200, the throne yields 300, and the y 1286 tile yields 50, the
        // only start belonging to alliance 88.
        Assert.Equal(200, WonderUtils.GetWonderHoldStartTime(PVPMapData.MapData.GetTileAt(new Coordinate(6, 640, 1270))));
        Assert.Equal(300, WonderUtils.GetWonderHoldStartTime(PVPMapData.MapData.GetTileAt(new Coordinate(6, 640, 1274))));
        Assert.Equal(50, WonderUtils.GetWonderHoldStartTime(PVPMapData.MapData.GetTileAt(new Coordinate(6, 640, 1286))));
    }

    [Fact]
    public void TreasuryPeaceShieldAndRankPopupsOpenWithTheirParameters()
    {
        GameServer server = Start();
        foreach (string path in new[] { "Wonder/KingdomTreasuryPopup", "MessageBox", "Wonder/KingdomWarRankPopup" })
        {
            TestGame.Prefab<Probe>(UIManager.PrefabRoot + path);
        }
        Probe.last = null;
        WonderUtils.ShowKingdomTreasury(5);
        WonderUtils.ShowSpecialPeaceshieldOccupyPopup(null);
        // With no treasury reply registered and a null site list, neither popup opens.
        Assert.Null(Probe.last);
        server.SetReply("king:loadTreasuryHouseData", true, Utils.Hash("gold", 10));
        WonderUtils.ShowKingdomTreasury(5);
        // The reply table is passed to the popup as kingdomTreasuryData.
        Assert.Equal(10, ((KingdomTreasuryPopup.Parameter)Probe.last).kingdomTreasuryData["gold"]);

        WonderUtils.ShowSpecialPeaceshieldOccupyPopup(new ArrayList { 3, 17 });
        MessageBox.Parameter box = (MessageBox.Parameter)Probe.last;
        Assert.Equal("Already protected", box.Title);
        // The site ids in the list are joined as "#3,#17".
        Assert.Equal("Defeat the king's forces in #3,#17", box.Content);
        WonderUtils.ShowSpecialPeaceshieldRecapturePopup(now + 3661);
        box = (MessageBox.Parameter)Probe.last;
        // updateTime is set and time is the end timestamp, so the box counts down. 3661 seconds is
        // shown as 01:01:01.
        Assert.True(box.updateTime && box.time == now + 3661);
        Assert.Equal("Kingdom recaptured; protected for 01:01:01", box.Content);
        WonderUtils.ShowWonderWarRankPopup(5);
        Assert.Equal(5, ((KingdomWarRankPopup.Parameter)Probe.last).kingdomId);
    }

    [Fact]
    public void ScorePushAndLoadSetTheRedTip()
    {
        GameServer server = Start();
        WonderPayload payload = WonderPayload.Instance;
        // Dispose then Initialize resets the shared instance before the checks.
        payload.Dispose();
        payload.Initialize();
        Assert.False(payload.HasRedTip);
        server.Push("wonder_score_rewards_updated", null);
        Assert.True(payload.HasRedTip);
        // Clears the pushed flag, so the later red-tip checks reflect only the loaded reward data.
        payload.SetPushState(false);

        List<string> calls = new List<string>();
        payload.OnUserScoreReady = () => calls.Add("ready");
        // The score arrives as the string "5000", and reward 1 is already received.
        server.SetReply("Wonder:getUserScoreRewardInfo", true, Utils.Hash("score", "5000", "received", new ArrayList { "wonder_score_reward_1" }));
        payload.LoadUserScoreRewardInfo(() => calls.Add("callback"));
        payload.OnUserScoreReady = null;
        // OnUserScoreReady fires before the callback passed to LoadUserScoreRewardInfo.
        Assert.Equal(new[] { "ready", "callback" }, calls);
        Assert.Equal(0, payload.RedTipCount);
        Assert.False(payload.HasRedTip);
        // Raising the score by one changes RedTipCount on assignment, without another load.
        payload.UserScore = 5001;
        Assert.Equal(1, payload.RedTipCount);
        payload.Dispose();
    }

    private static WonderStatePopup OpenState(GameServer server, long towerId, Hashtable payload = null)
    {
        // Before opening, the tab panels are wired into contents and remainTime is moved under
        // content. This lets the tests see tab switching and see content hidden as a whole.
        WonderStatePopup p = TestGame.Prefab<WonderStatePopup>("Prefab/UI/Wonder/WonderStatePopup").GetComponent<WonderStatePopup>();
        p.contents = new[] { p.occupy.gameObject, p.recoders.gameObject, p.hallOfFame.gameObject };
        p.remainTime.transform.SetParent(p.content.transform);
        // Towers (towerId > 0) and the throne use different load actions. The optional payload
        // rides along with the capacity reply.
        server.SetReply(towerId > 0 ? "wonder:loadWonderTowerData" : "wonder:loadWonderData", true, Utils.Hash("capacity", 1500), payload);
        UIManager.inst.OpenPopup("Wonder/WonderStatePopup", new WonderStatePopup.Parameter { worldId = 5, towerId = towerId });
        return TestGame.Screen<WonderStatePopup>();
    }

    [Fact]
    public void StatePopupShowsTheLockedWonderOrATowerAndFillsTheTabs()
    {
        GameServer server = Start("wonder", new[] { Site(5, 0, 77, 10, "unOpen") });
        WonderStatePopup popup = OpenState(server, 0);
        // The unOpen state shows the locked panel and the throne's unopen text.
        Assert.True(popup.unOpen.activeSelf);
        Assert.Equal("Throne", popup.title.text);
        Assert.Equal("Hold the throne to rule the kingdom.", popup.unopenLabel.text);
        // Capacity 1500 is shown with a thousands separator.
        Assert.Equal("1,500", popup.occupy.capacity.text);
        popup.OnCloseHandler();

        DBManager.inst.UpdateDatas(new Hashtable { { "wonder", new ArrayList { Site(5, 0, 77, 10) } }, { "wonder_tower", new ArrayList { Site(5, 2, 77, 60) } } });
        popup = OpenState(server, 2);
        Assert.Equal(2L, server.requests.Last().postData["tower_id"]);
        Assert.True(popup.normal.activeSelf);
        Assert.Equal("East Tower", popup.title.text);
        Assert.Equal("The war for the throne is on: hold it to rule the kingdom.", popup.desc.text);
        // state_change_time lies 7200 seconds after now, which shows as 02:00:00.
        Assert.Equal("02:00:00", popup.remainTime.text);
        Assert.Equal(new[] { true, false, false }, popup.contents.Select(c => c.activeSelf));

        popup.bar.SelectedIndex = 1;
        // Tower 2 has been held for 60 seconds, shown as 01:00.
        Assert.Equal("01:00", popup.recoders.holdTime.text);
        Assert.Equal(new[] { false, true, false }, popup.contents.Select(c => c.activeSelf));
        // The rank list mixes a full entry, a plain string and an entry without a hold time. Only
        // the Foo entry reaches the label.
        server.SetReply("wonder:loadOccupyTimeRank", true, Utils.Hash("rank", new ArrayList { Utils.Hash("name", "Foo", "world_id", 5, "holdDuration", 3780), "junk", Utils.Hash("name", "Bar") }));
        popup.bar.SelectedIndex = 2;
        Assert.Equal(5L, server.requests.Last().postData["kingdom_id"]);
        // 3780 seconds is shown as 1h3m.
        Assert.Equal("Foo Held for 1h3m", popup.hallOfFame.rank.text);
    }

    [Fact]
    public void StatePopupForAnUncachedWonderAsksForIt()
    {
        GameServer server = Start();
        // No throne row is cached at open. The load reply brings the wonder table, after which the
        // popup shows the normal panel.
        WonderStatePopup popup = OpenState(server, 0, new Hashtable { { "wonder", new ArrayList { Site(5, 0, 77, 10) } } });
        Assert.Equal("wonder:loadWonderData", server.requests.Last().action);
        Assert.True(popup.normal.activeSelf);
        Assert.Equal("Throne", popup.title.text);
    }

    [Fact]
    public void StatePopupShowsTheFixedTimeWhileFightingWithNoOwner()
    {
        GameServer server = Start("wonder", new[] { Site(5, 0, 0, 10) });
        WonderStatePopup popup = OpenState(server, 0);
        // A fighting throne with owner 0 hides content and description.
        Assert.False(popup.content.activeSelf);
        Assert.False(popup.desc.gameObject.activeSelf);
        EngineLoop.RunFrames(0.2f);
        // After frames run, the remaining time reads 08:00:00 even though state_change_time is
        // 7200 seconds ahead.
        Assert.Equal("08:00:00", popup.remainTime.text);
    }

    private static KingdomItemRenderer Row(int kingdomId)
    {
        KingdomItemRenderer row = Object.Instantiate(Placeholder.Build(typeof(KingdomItemRenderer))).GetComponent<KingdomItemRenderer>();
        // Single throws unless exactly one decoded kingdom has the requested id.
        row.SetData(ActivityManager.Intance.kingdomWarData.Datas.Single(k => k.KingdomId == kingdomId));
        return row;
    }

    private static void Kingdoms(long hold, string holder = "Foo", int inWar = 0)
    {
        // Kingdom 12 is "Avalon", held by an alliance from world 9 whose name is given by holder.
        // Kingdom 3 has no name and is in recapture protection ending 30 seconds after server
        // time.
        ActivityManager.Intance.kingdomWarData.Decode(Utils.Hash("next_war_time", now + 600, "group_kingdoms", new ArrayList
        {
            Utils.Hash("world_id", 12, "name", "Avalon", "state", "fighting", "sub_state", "normal", "holdDuration", hold, "is_in_world_war", inWar,
                "occupyAlliance", Utils.Hash("acronym", "ABC", "alliance_name", holder, "world_id", 9)),
            Utils.Hash("world_id", 3, "state", "fighting", "sub_state", "recapture_protected", "sub_state_change_time", NetServerTime.inst.ServerTimestamp + 30, "is_in_world_war", inWar),
        }));
    }

    [Fact]
    public void KingdomRowsShowTheWarAndCountTheHoldTime()
    {
        Start();
        Kingdoms(100);
        // The decoded kingdoms are ordered by id, so Datas[1] is kingdom 12.
        Assert.Equal(new[] { 3, 12 }, ActivityManager.Intance.kingdomWarData.Datas.Select(k => k.KingdomId));
        KingdomItemRenderer row = Row(12);
        Assert.Equal("Avalon #12", row.kindomName.text);
        Assert.Equal("(ABC)Foo.k9", row.allianceName.text);
        // 100 seconds of hold shows as 01:40 and ticks to 01:50 after ten seconds of frames.
        Assert.Equal("01:40", row.occupyStatus.text);
        EngineLoop.RunFrames(10f);
        Assert.Equal("01:50", row.occupyStatus.text);
        Kingdoms(110);
        row.SetData(ActivityManager.Intance.kingdomWarData.Datas[1]);
        // Redecoding with 110 and calling SetData again keeps 01:50, so the elapsed time is not
        // counted twice.
        Assert.Equal("01:50", row.occupyStatus.text);

        KingdomItemRenderer other = Row(3);
        Assert.Equal("Kingdom #3", other.kindomName.text);
        // The protection countdown of 30 seconds is shown with the Defense label. With no
        // occupying alliance, the row reads Nobody.
        Assert.Equal("00:30\nDefense", other.specialState.text);
        Assert.Equal("Nobody", other.occupyStatus.text);
    }

    [Fact]
    public void KingdomRowButtonsFollowTheWarAndTheAlliance()
    {
        Start();
        // The holder is named Lions, the player's alliance in the Start comment, so the player's
        // own kingdom offers go-to and the other kingdom offers attack.
        Kingdoms(100, "Lions");
        KingdomItemRenderer own = Row(12), other = Row(3);
        EngineLoop.RunFrames(1f);
        Assert.True(own.objGotoButton.activeSelf);
        Assert.False(own.objAttackButton.activeSelf);
        Assert.False(other.objGotoButton.activeSelf);
        Assert.True(other.objAttackButton.activeSelf);
        // Once is_in_world_war is 1, the row keeps go-to and shows the invasion text.
        Kingdoms(100, "Foo", 1);
        own.SetData(ActivityManager.Intance.kingdomWarData.Datas[1]);
        EngineLoop.RunFrames(1f);
        Assert.True(own.objGotoButton.activeSelf);
        Assert.False(own.objAttackButton.activeSelf);
        Assert.Equal("Invasion in progress", own.remainTime.text);
    }

    [Fact]
    public void GoToClosesPopupsAndMovesTheMapOrToastsFromAPitWorld()
    {
        Start();
        Kingdoms(100);
        KingdomItemRenderer row = Row(3);
        TestGame.Prefab<Probe>("Prefab/UI/MessageBox");
        UIManager.inst.OpenPopup("MessageBox", null);
        // Go-to closes the open message box and moves the map to kingdom 3's throne at 640,1274.
        row.OnGotoBtnPressed();
        Assert.Null(TestGame.Screen<Probe>());
        Assert.Equal(new Coordinate(3, 640, 1274), PVPSystem.Instance.Map.CurrentKXY);

        // With the city moved to kingdom 10001, go-to shows the toast instead and the map stays in
        // kingdom 3.
        DBManager.inst.UpdateDatas(new Hashtable { { "city", new ArrayList { Utils.Hash("uid", TestGame.Uid, "k", 10001) } } });
        Row(12).OnGotoBtnPressed();
        Assert.Equal("You cannot teleport to another kingdom while your city is in the arena.", UIManager.inst.toast.label.text);
        Assert.Equal(3, PVPSystem.Instance.Map.CurrentKXY.K);
    }
}
