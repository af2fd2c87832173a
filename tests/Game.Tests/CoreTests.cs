/*
 * Checks core services through the TestGame harness: startup stages and shipped config tables,
 * decoding server payloads, reply data reaching the DB before callbacks, push routing, server time
 * following engine time, text formatting, and the UIManager popup lifecycle. Each test starts the
 * game again, so the login request is always the first one recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void StartRunsLogoStageOnceLoadsTheShippedTablesAndTheGameIsUp()
    {
        GameServer server = TestGame.Start();
        Assert.True(GameEngine.IsAvailable);
        // Each preloader stage runs once, in this order.
        Assert.Equal(new[] { "LogoState", "LoadConfigState", "Login" }, Preloader.stagesRun);
        Assert.Equal(1000, ConfigManager.inst.DB_Gift_Level.GetDataByLevel(2).Total_Gift_Value);
        Assert.Equal(500, ConfigManager.inst.DB_Gift_Type.GetData(2).Gift_Points);
        Assert.Equal("1h Speed Up", ConfigManager.inst.DB_Items.GetItem(3001).LocName);
        Assert.Equal("1", ConfigManager.inst.DB_GameConfig.GetData("kingsgroup_bind_reward").ValueString);
        // Startup sends exactly one request, the login. That is why the later test reads its own
        // request at index 1.
        Assert.Single(server.requests);
        Assert.Equal(TestGame.Uid, PlayerData.inst.uid);
        Assert.Equal(TestGame.AllianceId, PlayerData.inst.allianceId);
        Assert.Equal("Lions", PlayerData.inst.allianceData.allianceName);
    }

    [Fact]
    public void SignUpInformationDecodesAndCountsDownWithServerTime()
    {
        TestGame.Start();
        SignUpInformation info = new SignUpInformation();
        info.Decode(new Hashtable
        {
            { "world_num", 12 }, { "registered", true }, { "current_phase", PeakednessBattleServerPhase.Register },
            { "register_cd_time", TestGame.StartTime + 60 }
        });
        Assert.Equal(12, info.KingdomCount);
        Assert.True(info.AlreadySignUp);
        Assert.Equal("register", info.CurrentPhase);
        Assert.False(info.RegisterEnd);
        long before = info.SignUpCd;
        // SignUpCd drops by one for each second of engine time.
        EngineLoop.RunFrames(10f);
        Assert.Equal(before - 10, info.SignUpCd);
        // A later partial payload updates only the keys it carries. next_phase ending registration
        // sets RegisterEnd, and KingdomCount keeps its earlier value.
        info.Decode(new Hashtable { { "next_phase", PeakednessBattleServerPhase.Preliminaries } });
        Assert.True(info.RegisterEnd);
        Assert.Equal(12, info.KingdomCount);
    }

    [Fact]
    public void ReplyPayloadIsInDbBeforeTheCallback()
    {
        GameServer server = TestGame.Start();
        // The payload passed as the last argument is what gets written into the DB for this reply.
        server.SetReply("Alliance:load", true, null, new Hashtable
        {
            { "alliance", new ArrayList { new Hashtable { { "alliance_id", 5 }, { "name", "Owls" } } } }
        });
        string seen = null;
        // The callback reads the alliance from DB_Alliance, so "Owls" proves the payload was
        // applied before the callback ran.
        RequestManager.inst.SendRequest("Alliance:load", Utils.Hash("alliance_id", 5), (ret, data) => seen = DBManager.inst.DB_Alliance.Get(5).allianceName, true);
        Assert.Equal("Owls", seen);
        Assert.Equal(5, (int)server.requests[1].postData["alliance_id"]);
    }

    [Fact]
    public void PushReachesHandlersUntilRemoved()
    {
        GameServer server = TestGame.Start();
        int count = 0;
        Action<object> handler = data => count++;
        // The count of 1 shows that an unrelated action does not reach the handler and that it
        // stops being called once removed.
        MessageHub.inst.GetPortByAction("ac_grouping_finished").AddEvent(handler);
        server.Push("ac_grouping_finished", null);
        server.Push("other_event", null);
        MessageHub.inst.GetPortByAction("ac_grouping_finished").RemoveEvent(handler);
        server.Push("ac_grouping_finished", null);
        Assert.Equal(1, count);
    }

    [Fact]
    public void ServerTimeMovesWithEngineTimeAfterAReplyAndOscillatorTicks()
    {
        GameServer server = TestGame.Start();
        List<int> ticks = new List<int>();
        // secondEvent passes the new server timestamp, so three engine seconds record start+1 to
        // start+3.
        Oscillator.Instance.secondEvent += ticks.Add;
        int start = NetServerTime.inst.ServerTimestamp;
        EngineLoop.RunFrames(3f);
        Assert.Equal(start + 3, NetServerTime.inst.ServerTimestamp);
        Assert.Equal(new[] { start + 1, start + 2, start + 3 }, ticks);
        // Moving the server clock has no effect until a reply syncs the time again. After any
        // request the clock reads 100 s ahead plus the 3 elapsed seconds.
        server.startTime += 100;
        MessageHub.inst.GetPortByAction("any").SendRequest(null, null);
        Assert.Equal(start + 103, NetServerTime.inst.ServerTimestamp);
    }

    [Fact]
    public void FormatTimeFamily()
    {
        // 93665 s is 1 day (86400) + 2 h (7200) + 1 min (60) + 5 s. Without days the hours read
        // 26, and with days the output is 1d 02:01:05.
        Assert.Equal("26:01:05", Utils.FormatTime(93665, false));
        Assert.Equal("1d 02:01:05", Utils.FormatTime(93665, true, true, true));
        Assert.Equal("0d 00:01:05", Utils.FormatTime(65, true, true));
        Assert.Equal("01:05", Utils.FormatTime(65, true, false, true));
        // A negative duration formats as zero.
        Assert.Equal("00:00:00", Utils.FormatTime(-5, false));
        // FormatTime1 keeps only the two largest non-zero units, so 93665 gives 1d 2h and 5 gives
        // 5s.
        Assert.Equal("1d 2h", Utils.FormatTime1(93665));
        Assert.Equal("5s", Utils.FormatTime1(5));
        Assert.Equal("2023-11-14 22:13:20", Utils.FormatTimeYYYYMMDDHHMMSS(TestGame.StartTime, "-"));
        Assert.Equal("11-14 22:13:20", Utils.FormatTimeMMDDHHMMSS(TestGame.StartTime));
        Assert.Equal("-1,234,567.5", Utils.FormatThousands("-1234567.5"));
        // From 1000 upward values shorten with K; 999 stays as it is.
        Assert.Equal("1.5K", Utils.FormatShortThousandsLong(1500));
        Assert.Equal("999", Utils.FormatShortThousandsLong(999));
        Assert.Equal("[ff0000]x[-]", ColorConstant.FormatWithColor("x", new Color(1, 0, 0)));
    }

    /// <summary>
    /// Records each lifecycle hook after calling the base class, so the popup's own handling still
    /// runs. Close also records whether a parameter was passed.
    /// </summary>
    private class Recorder : Popup
    {
        public static List<string> calls = new List<string>();
        public static Recorder last;
        public override void OnCreate(UIParameter p) { base.OnCreate(p); last = this; calls.Add("Create"); }
        public override void OnOpen(UIParameter p) { base.OnOpen(p); calls.Add("Open"); }
        public override void OnShow(UIParameter p) { base.OnShow(p); calls.Add("Show"); }
        public override void OnHide(UIParameter p) { base.OnHide(p); calls.Add("Hide"); }
        public override void OnClose(UIParameter p) { base.OnClose(p); calls.Add("Close:" + (p != null)); }
        public override void OnFinalize(UIParameter p) { base.OnFinalize(p); calls.Add("Finalize"); }
    }

    [Fact]
    public void UIManagerRunsTheLifecycleInOrder()
    {
        TestGame.Start();
        TestGame.Prefab<Recorder>("Prefab/UI/Test/Recorder");
        // The call list is static, so entries from earlier tests are cleared first.
        Recorder.calls.Clear();
        int opened = 0, closed = 0;
        UIManager.inst.onPopupOpened += () => opened++;
        UIManager.inst.onPopupClosed += () => closed++;
        UIManager.inst.OpenPopup("Test/Recorder", new Popup.PopupParameter());
        Recorder popup = Recorder.last;
        Assert.True(UIManager.inst.IsTopPopup(popup.ID));
        UIManager.inst.ClosePopup(popup.ID);
        Assert.Equal(new[] { "Create", "Open", "Show", "Hide", "Close:True", "Finalize" }, Recorder.calls);
        // Unity's == shows the popup object was destroyed after Finalize.
        Assert.True(popup == null);
        Assert.Equal(1, opened);
        Assert.Equal(1, closed);
    }
}
