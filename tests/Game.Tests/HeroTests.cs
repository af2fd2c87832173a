/*
 * Checks the hero post assignment dialog, the set benefit rule and the recruit result view against
 * hero cards written straight into DBManager. Start stores the given cards and registers the
 * dialog prefab, and Open then shows one post. Dialog parts are found by child name, so Widget and
 * Shown throw a null reference when the named child is missing. The shared static server lets a
 * test set replies after Start. Appoint and dismiss replies carry updated card rows, and the
 * dialog is expected to redraw from those rows.
 */
using System.Collections;
using System.Linq;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class HeroTests
{
    /// <summary>
    /// The first three are members of the Round Table set in these tests; Tristan belongs to no
    /// set.
    /// </summary>
    private const long Lancelot = 5101, Gawain = 5102, Percival = 5103, Tristan = 5104;
    /// <summary>
    /// Color of benefit rows in effect; rows not reached yet are Color.grey.
    /// </summary>
    private static readonly Color Active = new Color(0.21f, 0.67f, 0.12f);

    /// <summary>
    /// The widget a screen shows under that name (its prefab's child).
    /// </summary>
    private static T Widget<T>(Component owner, string name)
    {
        return owner.transform.FindChild(name).GetComponent<T>();
    }

    private static bool Shown(Component owner, string name)
    {
        return owner.transform.FindChild(name).gameObject.activeSelf;
    }

    /// <summary>
    /// origin_position is the post the hero can hold. uid defaults to the test player, and another
    /// uid makes a card this player doesn't own.
    /// </summary>
    private static Hashtable Card(long legendId, int post, int level, int star, bool assigned, long uid = TestGame.Uid)
    {
        return Utils.Hash("uid", uid, "legend_id", legendId, "origin_position", post, "level", level, "star", star, "assigned", assigned);
    }

    private static Hashtable Cards(params Hashtable[] cards)
    {
        return new Hashtable { { "legend_card", new ArrayList(cards) } };
    }

    /// <summary>
    /// Set by Start, so every test calls Start before setting replies on it.
    /// </summary>
    private static GameServer server;

    private static void Start(params Hashtable[] cards)
    {
        server = TestGame.Start();
        DBManager.inst.UpdateDatas(Cards(cards));
        // _heroItemPrefab gets a HeroPositionAssignSlot, so each listed hero becomes a slot.
        TestGame.Prefab<HeroPositionAssignDlg>(UIManager.PrefabRoot + "HeroCard/HeroPositionAssignDlg", "_heroItemPrefab", typeof(HeroPositionAssignSlot));
    }

    private static HeroPositionAssignDlg Open(int post)
    {
        UIManager.inst.OpenDlg("HeroCard/HeroPositionAssignDlg", new HeroPositionAssignDlg.Parameter { heroPosition = post }, true, true, true);
        return TestGame.Screen<HeroPositionAssignDlg>();
    }

    private static HeroBookBenefitItem[] Rows(HeroPositionAssignDlg dlg, string table)
    {
        return Widget<UITable>(dlg, table).GetComponentsInChildren<HeroBookBenefitItem>();
    }

    private static string[] Texts(HeroPositionAssignDlg dlg, string table)
    {
        return Rows(dlg, table).Select(r => Widget<UILabel>(r, "_contentLabel").text).ToArray();
    }

    private static string Label(Component owner, string name)
    {
        return Widget<UILabel>(owner, name).text;
    }

    private static HeroPositionAssignDlg OpenWithRivalOnPost()
    {
        // Lancelot (post 1, not appointed, 2 stars) and Gawain (post 1, appointed, 1 star) compete
        // for post 1; Percival (post 2, appointed) only counts toward the set.
        Start(Card(Lancelot, 1, 2, 2, false), Card(Gawain, 1, 3, 1, true), Card(Percival, 2, 1, 2, true));
        return Open(1);
    }

    [Fact]
    public void DialogListsThePostsHeroesAndTheSelectionsBenefits()
    {
        HeroPositionAssignDlg dlg = OpenWithRivalOnPost();
        Assert.Equal("Chancellor", Label(dlg, "_heroPositionName"));
        HeroPositionAssignSlot[] slots = dlg.GetComponentsInChildren<HeroPositionAssignSlot>();
        // Only post 1 heroes are listed, so Percival is absent; Lancelot comes first and starts
        // selected, as the highlight shows.
        Assert.Equal(new[] { Lancelot, Gawain }, slots.Select(s => s.LegendId));
        Assert.Equal("Lancelot", Label(slots[0], "_heroNameText"));
        Assert.Equal(ColorConstant.Orange, Widget<UILabel>(slots[0], "_heroNameText").color);
        Assert.Equal("Lv. 2", Label(slots[0], "_heroLevelText"));
        Assert.Equal("Chancellor", Label(slots[0], "_heroTitleText"));
        Assert.Equal("★★", Label(Widget<ParliamentHeroStar>(slots[0], "_parliamentHeroStar"), "_starLabel"));
        Assert.True(Shown(slots[0], "_highlightNode"));

        // Lancelot at level 2 has an active current level row and a grey next level row. At 2
        // stars his 1-star row is active and his 3-star row grey.
        Assert.Equal(new[] { "Current level Troop Attack +2%", "Next level Troop Attack +3%" }, Texts(dlg, "_heroBaseBenefitTable"));
        Assert.Equal(new[] { Active, Color.grey }, Rows(dlg, "_heroBaseBenefitTable").Select(r => Widget<UILabel>(r, "_contentLabel").color));
        Assert.Equal(new[] { "1-star Troop Defense +2%", "3-star March Size +500" }, Texts(dlg, "_heroStarBenefitTable"));
        Assert.Equal(new[] { Active, Color.grey }, Rows(dlg, "_heroStarBenefitTable").Select(r => Widget<UILabel>(r, "_contentLabel").color));
        // Set rows: one line per member with its appointed state, the group hint, then the tiers.
        // Gawain and Percival are appointed with at least one star, so the 2 x 1-star tier is
        // green; nobody meets 3 x 3-star, so that tier is grey.
        Assert.Equal(new[]
        {
            "[787878]Not appointed: Lancelot[-]", "[42b52e]Appointed: Gawain[-]", "[42b52e]Appointed: Percival[-]",
            "Appoint 3 heroes of [FD8900FF]Round Table[-] for group benefits",
            "2 x 1-star: Troop Attack +5%", "3 x 3-star: March Size +1000"
        }, Texts(dlg, "_heroSuitBenefitTable"));
        HeroBookBenefitItem[] suit = Rows(dlg, "_heroSuitBenefitTable");
        Assert.Equal(new[] { ColorConstant.Green, ColorConstant.Grey }, suit.Skip(4).Select(r => Widget<UILabel>(r, "_contentLabel").color));
        Assert.Equal("Round Table Set Level 1", Label(dlg, "_heroSuitName"));

        // Replace while Gawain holds the post; after the dismiss in the next test, with nobody
        // holding it, the text is Appoint.
        Assert.Equal("Replace", Label(dlg, "_assignButtonText"));
        Assert.True(Shown(dlg, "_assignButton"));
        Assert.False(Shown(dlg, "_removeButton"));
    }

    [Fact]
    public void AppointAndDismissSendTheirRequestsAndRedrawFromTheNewCards()
    {
        HeroPositionAssignDlg dlg = OpenWithRivalOnPost();
        HeroPositionAssignSlot slot = dlg.GetComponentInChildren<HeroPositionAssignSlot>();
        ParliamentHeroItem portrait = Widget<ParliamentHeroItem>(slot, "_parliamentHeroItem");
        // The new mark shows on the not yet appointed candidate's portrait and goes once he is
        // appointed.
        Assert.True(Shown(portrait, "_newMark"));

        // The reply swaps the holder: Lancelot appointed, Gawain not. The member lines below flip
        // only if the dialog redraws from these rows.
        server.SetReply(HeroCardUtils.AppointAction, true, null, Cards(Card(Lancelot, 1, 2, 2, true), Card(Gawain, 1, 3, 1, false)));
        dlg.OnAssignButtonClicked();
        Hashtable post = server.requests.Last().postData;
        // The appoint post carries the player uid, the selected legend and the post number.
        Assert.Equal(new object[] { TestGame.Uid, Lancelot, 1 }, new[] { post["uid"], post["legend_id"], post["position"] });
        Assert.Equal("sfx_city_hero_appoint", AudioManager.Instance.currentSound);
        Assert.Equal("Lancelot appointed", UIManager.inst.toast.label.text);
        Assert.False(Shown(portrait, "_newMark"));
        Assert.True(Shown(dlg, "_removeButton"));
        Assert.False(Shown(dlg, "_assignButton"));
        Assert.Equal("[42b52e]Appointed: Lancelot[-]", Texts(dlg, "_heroSuitBenefitTable")[0]);
        Assert.Equal("[787878]Not appointed: Gawain[-]", Texts(dlg, "_heroSuitBenefitTable")[1]);

        // After this reply only Percival is still appointed, so no tier is met and the set name
        // loses its level. Both slots stay even though the reply carries one card.
        server.SetReply(HeroCardUtils.ResignAction, true, null, Cards(Card(Lancelot, 1, 2, 2, false)));
        dlg.OnDismissButtonClicked();
        post = server.requests.Last().postData;
        Assert.Equal(HeroCardUtils.ResignAction, server.requests.Last().action);
        Assert.Equal(1, post["position"]);
        Assert.Equal("sfx_city_hero_dismiss", AudioManager.Instance.currentSound);
        Assert.Equal("Appoint", Label(dlg, "_assignButtonText"));
        Assert.True(Shown(dlg, "_assignButton"));
        Assert.Equal("Round Table", Label(dlg, "_heroSuitName"));
        Assert.Equal(2, dlg.GetComponentsInChildren<HeroPositionAssignSlot>().Length);
    }

    [Fact]
    public void FailedAppointChangesNothing()
    {
        HeroPositionAssignDlg dlg = OpenWithRivalOnPost();
        // No reply is set for appoint, so it fails: the request still goes out, but there is no
        // toast and the new mark stays.
        dlg.OnAssignButtonClicked();
        Assert.Equal(HeroCardUtils.AppointAction, server.requests.Last().action);
        Assert.NotEqual("Lancelot appointed", UIManager.inst.toast.label.text);
        Assert.True(Shown(Widget<ParliamentHeroItem>(dlg.GetComponentInChildren<HeroPositionAssignSlot>(), "_parliamentHeroItem"), "_newMark"));
    }

    [Fact]
    public void WithNoCandidateTheHintShowsAndAppointIsDisabled()
    {
        // This Lancelot belongs to uid 2002 and Percival sits on post 2, so post 1 has no
        // candidate for this player.
        Start(Card(Lancelot, 1, 1, 1, false, 2002), Card(Percival, 2, 1, 1, false));
        HeroPositionAssignDlg dlg = Open(1);
        Assert.Empty(dlg.GetComponentsInChildren<HeroPositionAssignSlot>());
        Assert.True(Shown(dlg, "_noHeroHintNode"));
        Assert.False(Widget<UIButton>(dlg, "_assignButton").isEnabled);
        Assert.False(Shown(dlg, "_heroBaseNode"));
        Assert.False(Shown(dlg, "_heroSuitNode"));

        // A hero for the post comes while another dialog is on top: back on this one, the hint goes.
        Open(2);
        // This card uses the default uid, so Lancelot now counts as the player's post 1 hero.
        DBManager.inst.UpdateDatas(Cards(Card(Lancelot, 1, 1, 1, false)));
        UIManager.inst.BackToPreDlg();
        Assert.Single(dlg.GetComponentsInChildren<HeroPositionAssignSlot>());
        Assert.False(Shown(dlg, "_noHeroHintNode"));
    }

    [Fact]
    public void AHeroOutsideAnySetHidesTheSetPanel()
    {
        // Tristan is in no set: the base benefits show, but the set panel stays hidden and empty.
        Start(Card(Tristan, 2, 1, 1, false));
        HeroPositionAssignDlg dlg = Open(2);
        Assert.True(Shown(dlg, "_heroBaseNode"));
        Assert.False(Shown(dlg, "_heroSuitNode"));
        Assert.Empty(Rows(dlg, "_heroSuitBenefitTable"));
    }

    [Fact]
    public void PickingAMaxLevelAppointedHeroShowsCurrentLevelOnlyAndDismiss()
    {
        HeroPositionAssignDlg dlg = OpenWithRivalOnPost();
        HeroPositionAssignSlot[] slots = dlg.GetComponentsInChildren<HeroPositionAssignSlot>();
        // Selecting Gawain moves the highlight to him. At level 3 he gets only a current level row
        // and all three star rows. He holds the post, so Dismiss shows in place of Appoint.
        slots[1].OnHeroFrameClicked();
        Assert.False(Shown(slots[0], "_highlightNode"));
        Assert.True(Shown(slots[1], "_highlightNode"));
        Assert.Equal(new[] { "Current level Troop Defense +2%" }, Texts(dlg, "_heroBaseBenefitTable"));
        Assert.Equal(new[] { "1-star Troop Attack +1%", "2-star March Size +200", "3-star Troop Defense +3%" }, Texts(dlg, "_heroStarBenefitTable"));
        Assert.True(Shown(dlg, "_removeButton"));
        Assert.False(Shown(dlg, "_assignButton"));
        // No slot was destroyed by selecting; a destroyed one would compare equal to null here.
        Assert.Equal(2, slots.Count(s => s != null));
    }

    /// <summary>
    /// Records legendCardInternalId from the popup parameter, showing which hero the info button
    /// passed.
    /// </summary>
    private class SuitInfoProbe : HeroCardSuitInfoPopup
    {
        public static long legendId;
        public override void OnOpen(UIParameter orgParam) { base.OnOpen(orgParam); legendId = ((Parameter)orgParam).legendCardInternalId; }
    }

    [Fact]
    public void InfoButtonOpensTheSetInfoOfTheSelection()
    {
        HeroPositionAssignDlg dlg = OpenWithRivalOnPost();
        TestGame.Prefab<SuitInfoProbe>(UIManager.PrefabRoot + "HeroCard/HeroCardSuitInfoPopup");
        dlg.OnButtonInfoClicked();
        Assert.Equal(Lancelot, SuitInfoProbe.legendId);
    }

    [Fact]
    public void SetTierNeedsEnoughAppointedMembersWithTheStars()
    {
        // All three are appointed; Lancelot and Gawain have 3 stars, Percival 2. Tier 0 is met,
        // but tier 1 needs three appointed members at 3 stars, so it isn't.
        Start(Card(Lancelot, 1, 1, 3, true), Card(Gawain, 1, 1, 3, true), Card(Percival, 2, 1, 2, true));
        ParliamentSuitGroupInfo suit = ConfigManager.inst.DB_ParliamentSuitGroup.Get(5201);
        Assert.True(HeroCardUtils.IsBenefitActivated(0, suit));
        Assert.False(HeroCardUtils.IsBenefitActivated(1, suit));
        // UpdateDatas merges single card rows into the others: raising Percival to 3 stars
        // completes tier 1, and unassigning Gawain breaks it again.
        DBManager.inst.UpdateDatas(Cards(Card(Percival, 2, 1, 3, true)));
        Assert.True(HeroCardUtils.IsBenefitActivated(1, suit));
        DBManager.inst.UpdateDatas(Cards(Card(Gawain, 1, 1, 3, false)));
        Assert.False(HeroCardUtils.IsBenefitActivated(1, suit));
    }

    [Fact]
    public void RecruitResultShowsEachTypeAndReplacesTheOldCard()
    {
        TestGame.Start();
        TestGame.Prefab<ParliamentHeroCard>(HeroCardResult.CARD_PATH);
        TestGame.Prefab<ParliamentHeroLuckyDraw>(HeroCardResult.LUCKY_DRAW_PATH);
        // A bare result view; SetData places a card or lucky draw prefab under m_CardFront.
        HeroCardResult result = Object.Instantiate(Placeholder.Build(typeof(HeroCardResult))).GetComponent<HeroCardResult>();

        // A chip result shows the count and the fragment mark and plays no particles.
        result.SetData(new HeroRecruitPayloadData { type = "chip", hero_id = Gawain, num = 5 });
        ParliamentHeroCard card = result.m_CardFront.GetComponentInChildren<ParliamentHeroCard>();
        Assert.Equal(new[] { "Gawain", "x5" }, new[] { Label(card, "_nameLabel"), Label(card, "_countLabel") });
        Assert.True(Shown(card, "_fragmentMark"));
        Assert.False(result.m_ParticleSystem.isPlaying);

        // A hero result leaves the count empty and plays particles. It replaces the chip card,
        // leaving one child.
        result.SetData(new HeroRecruitPayloadData { type = "hero", hero_id = Lancelot });
        card = result.m_CardFront.GetComponentInChildren<ParliamentHeroCard>();
        Assert.Equal(new[] { "Lancelot", "" }, new[] { Label(card, "_nameLabel"), Label(card, "_countLabel") });
        Assert.False(Shown(card, "_fragmentMark"));
        Assert.True(result.m_ParticleSystem.isPlaying);
        Assert.Equal(1, result.m_CardFront.transform.childCount);

        // A duplicate hero turned into shards also shows a toast naming the shard count.
        result.SetData(new HeroRecruitPayloadData { type = "hero_to_chip", hero_id = Lancelot, num = 10 });
        Assert.Equal("x10", Label(result.m_CardFront.GetComponentInChildren<ParliamentHeroCard>(), "_countLabel"));
        Assert.Equal("Lancelot is a duplicate and becomes Lancelot Shard x 10", UIManager.inst.toast.label.text);

        // An item result uses the lucky draw prefab and removes the hero card.
        result.SetData(new HeroRecruitPayloadData { type = "item", item_id = 3001, num = 2 });
        ParliamentHeroLuckyDraw draw = result.m_CardFront.GetComponentInChildren<ParliamentHeroLuckyDraw>();
        Assert.Equal(new[] { "1h Speed Up", "x2" }, new[] { Label(draw, "_nameLabel"), Label(draw, "_countLabel") });
        Assert.Null(result.m_CardFront.GetComponentInChildren<ParliamentHeroCard>());
    }
}
