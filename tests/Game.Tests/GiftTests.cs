/*
 * Drives the alliance gift dialog against a scripted game server: each test sets canned replies
 * for the gift actions, opens the dialog through UIManager, and checks the rows, labels and
 * requests that follow. Start builds both gift reply tables from one list of gift rows. Every gift
 * therefore shows up in the alliance table (id, type, expiry) and in the user table (status,
 * counts). Start has to run before Open, because the dialog asks the server for its gifts as it
 * opens. Gift sets expiry relative to TestGame.StartTime, so a negative offset gives an already
 * expired gift and a small positive one lets EngineLoop.RunFrames reach expiry.
 */
using System.Collections;
using System.Linq;
using Server;
using UI;
using UnityEngine;
using Xunit;

public class GiftTests
{
    private static Hashtable Row(params object[] pairs)
    {
        return Utils.Hash(pairs);
    }

    /// <summary>
    /// Only gift_id, type_id and expire go into the alliance row, while the whole hashtable becomes
    /// the user row, so status and reward fields reach only the user table. The dialog prefab is
    /// registered with AllianceGiftItem as its row prefab. With no gifts both lists are empty,
    /// which NoGiftsShowsNoDataAndNoClearAll relies on.
    /// </summary>
    private static GameServer Start(params Hashtable[] gifts)
    {
        GameServer server = TestGame.Start();
        ArrayList giftRows = new ArrayList(), userRows = new ArrayList();
        foreach (Hashtable gift in gifts)
        {
            giftRows.Add(Row("gift_id", gift["gift_id"], "type_id", gift["type_id"], "expire", gift["expire"]));
            userRows.Add(gift);
        }
        server.SetReply("Gift:getAllianceGift", true, null, new Hashtable { { "alliance_gift", giftRows }, { "user_alliance_gift", userRows } });
        TestGame.Prefab<AllianceGiftsDlg>("Prefab/UI/Alliance/AllianceGiftsDlg", "mGiftItemPrefab", typeof(AllianceGiftItem));
        return server;
    }

    /// <summary>
    /// expireIn is in seconds from TestGame.StartTime: Gift(11, 1, 5, 1) expires 5 s after start
    /// and reads 00:00:05 below, while -60 is already past. reward_id is always 3001, the item the
    /// descriptions name as 1h Speed Up.
    /// </summary>
    private static Hashtable Gift(int id, int type, int expireIn, int status, int count = 0)
    {
        return Row("gift_id", id, "type_id", type, "expire", (int)TestGame.StartTime + expireIn, "status", status, "reward_count", count, "reward_id", 3001);
    }

    private static AllianceGiftsDlg Open()
    {
        UIManager.inst.OpenDlg("Alliance/AllianceGiftsDlg", null, true, true, true);
        return TestGame.Screen<AllianceGiftsDlg>();
    }

    [Fact]
    public void GiftsDialogShowsLevelAndOneRowPerGift()
    {
        // The three statuses used across these tests: 1 still unopened with time left, 2 opened
        // with 2 rewards, 3 past its expiry.
        GameServer server = Start(Gift(11, 1, 5, 1), Gift(12, 2, 60, 2, 2), Gift(13, 1, -60, 3, 1));
        AllianceGiftsDlg dlg = Open();
        Assert.Equal("Gift:getAllianceGift", server.requests.Last().action);
        Assert.Equal("Gift Level 2 : 1,500 / 3000", dlg.mGiftLevelLabel.text);
        // The fill follows the label's ratio: 1,500 / 3000 = 0.5.
        Assert.Equal(0.5f, dlg.mGiftLevelBar.fillAmount);
        AllianceGiftItem[] rows = dlg.GetComponentsInChildren<AllianceGiftItem>();
        // Rows stack downward 230 units apart, and the container grows to three rows of 230 = 690.
        Assert.Equal(new[] { 0f, -230f, -460f }, rows.Select(r => r.transform.localPosition.y));
        Assert.Equal(690, dlg.mContainer.height);
        Assert.Equal("[00AA00]Expires in: 00:00:05", rows[0].mDescription.text);
        // An opened gift shows the count and item, then the points earned; the run of spaces is
        // part of the expected text.
        Assert.Equal("2 x 1h Speed Up            +500 Gift Points", rows[1].mDescription.text);
        Assert.Equal("1 x 1h Speed Up            [dd0000]Expired!", rows[2].mDescription.text);
        Assert.False(dlg.mNoDataItem.activeSelf);
        Assert.True(dlg.mClearAllBtn.activeSelf);

        // A pushed message adds gift 14 while the dialog stays open; the dialog has to add a
        // fourth row without being reopened.
        server.SetReply("Gift:pushed", true, null, new Hashtable
        {
            { "alliance_gift", new ArrayList { Row("gift_id", 14, "type_id", 2, "expire", TestGame.StartTime + 90) } },
            { "user_alliance_gift", new ArrayList { Row("gift_id", 14, "status", 1) } }
        });
        MessageHub.inst.GetPortByAction("Gift:pushed").SendRequest(null, null);
        Assert.Equal(4, dlg.GetComponentsInChildren<AllianceGiftItem>().Length);
    }

    /// <summary>
    /// Single throws when no row or more than one row contains the text, so each text passed in
    /// must be unique among the rows.
    /// </summary>
    private static AllianceGiftItem RowOf(AllianceGiftsDlg dlg, string description)
    {
        return dlg.GetComponentsInChildren<AllianceGiftItem>().Single(r => r.mDescription.text.Contains(description));
    }

    [Fact]
    public void ClearDropsThatGiftAfterTheReplyAndARefusalKeepsIt()
    {
        GameServer server = Start(Gift(11, 1, 60, 1), Gift(12, 2, 60, 2, 2), Gift(13, 1, -60, 3, 1));
        AllianceGiftsDlg dlg = Open();
        // The assertions right after each press rely on the reply being handled within the press
        // call, so the reply is set first.
        server.SetReply("Gift:clearAllianceGift", true, null);
        RowOf(dlg, "+500").OnClearBtnPressed();
        Assert.Equal("Gift:clearAllianceGift", server.requests.Last().action);
        Assert.Equal(12, (int)server.requests.Last().postData["gift_id"]);
        Assert.Equal(2, dlg.GetComponentsInChildren<AllianceGiftItem>().Length);
        // A successful clear removes gift 12 from the user gift table as well as from the list,
        // and hides the wait overlay again.
        Assert.Null(DBManager.inst.DB_UserAllianceGift.Get(12));
        Assert.False(dlg.mPleaseWaitDlg.activeSelf);

        // A refused clear still sends its request for gift 13, but the row stays and the wait
        // overlay is hidden anyway.
        server.SetReply("Gift:clearAllianceGift", false, null);
        RowOf(dlg, "Expired!").OnClearBtnPressed();
        Assert.Equal(13, (int)server.requests.Last().postData["gift_id"]);
        Assert.Equal(2, dlg.GetComponentsInChildren<AllianceGiftItem>().Length);
        Assert.False(dlg.mPleaseWaitDlg.activeSelf);
    }

    [Fact]
    public void ClearAllClearsEveryGiftNoLongerUnopened()
    {
        GameServer server = Start(Gift(11, 1, 60, 1), Gift(12, 2, 60, 2, 2), Gift(13, 1, -60, 3, 1));
        AllianceGiftsDlg dlg = Open();
        server.SetReply("Gift:clearAllianceGift", true, null);
        // One clear request goes out per gift whose status isn't 1. The ids are sorted before
        // comparing, so send order doesn't matter. Only the unopened gift 11 is left, still
        // showing Open.
        dlg.OnClearAllBtnPressed();
        Assert.Equal(new[] { 12, 13 }, server.requests.Where(r => r.action == "Gift:clearAllianceGift")
            .Select(r => (int)r.postData["gift_id"]).OrderBy(id => id));
        AllianceGiftItem row = Assert.Single(dlg.GetComponentsInChildren<AllianceGiftItem>());
        Assert.True(row.mOpenBtn.activeSelf);
    }

    [Fact]
    public void NoGiftsShowsNoDataAndNoClearAll()
    {
        Start();
        AllianceGiftsDlg dlg = Open();
        Assert.True(dlg.mNoDataItem.activeSelf);
        Assert.False(dlg.mClearAllBtn.activeSelf);
        Assert.Empty(dlg.GetComponentsInChildren<AllianceGiftItem>());
        // Closing destroys the dialog; Unity's overloaded == reports a destroyed component as
        // null, which is what this check reads.
        dlg.OnCloseBtnPressed();
        Assert.True(dlg == null);
    }

    [Fact]
    public void UnopenedGiftCountsDownExpiresAndOpens()
    {
        GameServer server = Start(Gift(11, 1, 5, 1));
        server.SetReply("Gift:openAllianceGift", true, null, new Hashtable
        {
            { "user_alliance_gift", new ArrayList { Row("gift_id", 11, "status", 2, "reward_count", 3) } }
        });
        AllianceGiftsDlg dlg = Open();
        // Clear all is hidden here so the last assertion shows that opening a gift turns it back
        // on.
        dlg.mClearAllBtn.SetActive(false);
        AllianceGiftItem row = dlg.GetComponentInChildren<AllianceGiftItem>();
        // Two seconds of frames take the 5 s countdown down to 00:00:03.
        EngineLoop.RunFrames(2f);
        Assert.Equal("[00AA00]Expires in: 00:00:03", row.mDescription.text);
        Assert.True(row.mOpenBtn.activeSelf);

        // The open reply moves gift 11 to status 2 with 3 rewards, and the same row redraws to the
        // opened text.
        row.OnOpenBtnPressed();
        Assert.Equal(11, (int)server.requests.Last().postData["gift_id"]);
        Assert.Equal("3 x 1h Speed Up            +100 Gift Points", row.mDescription.text);
        Assert.True(dlg.mClearAllBtn.activeSelf);
    }

    [Fact]
    public void UnopenedGiftPastItsExpiryShowsExpiredAndClear()
    {
        Start(Gift(11, 1, 1, 1));
        AllianceGiftItem row = Open().GetComponentInChildren<AllianceGiftItem>();
        // At the expiry second the label still reads 00:00:00. One more second switches it to
        // Expired!, with no color tag, hides Open and shows Clear.
        EngineLoop.RunFrames(1f);
        Assert.Equal("[00AA00]Expires in: 00:00:00", row.mDescription.text);
        EngineLoop.RunFrames(1f);
        Assert.Equal("Expired!", row.mDescription.text);
        Assert.False(row.mOpenBtn.activeSelf);
        Assert.True(row.mClearBtn.activeSelf);
    }

    /// <summary>
    /// Stands in for the profile screen; its static uid keeps the value the screen was opened with,
    /// for the test to read after the call.
    /// </summary>
    private class ProfileProbe : PlayerProfileDlgDetail
    {
        public static long uid;
        public override void OnOpen(UIParameter orgParam) { base.OnOpen(orgParam); uid = ((Parameter)orgParam).uid; }
    }

    [Fact]
    public void InvitePanelShowsMemberInvitesAndOpensProfile()
    {
        GameServer server = TestGame.Start();
        // A bare instance of the panel built from Placeholder, used outside any dialog.
        AllianceInviteSearchPanel panel = Object.Instantiate(Placeholder.Build(typeof(AllianceInviteSearchPanel))).GetComponent<AllianceInviteSearchPanel>();
        // The last argument picks the portrait: 3 gives player_portrait_icon_3.
        panel.SetDetails(2002, "Bob", 12345, 17, 3);
        Assert.Equal("Bob", panel.mName.text);
        Assert.Equal("12345", panel.mPower.text);
        Assert.Equal("17", panel.mLevel.text);
        Assert.Equal("Texture/Hero/Portrait_Icon/player_portrait_icon_3", panel.mIcon.mainTexture.name);

        int invited = 0;
        panel.onInviteSucceed += () => invited++;
        // With no reply set the invite fails and onInviteSucceed isn't raised. After a success
        // reply it fires once, and the post carries the player's alliance and the invited uid.
        panel.OnInviteBtnPressed();
        Assert.Equal(0, invited);
        server.SetReply("Alliance:allianceSendInvite", true, null);
        panel.OnInviteBtnPressed();
        Assert.Equal(1, invited);
        Hashtable post = server.requests.Last().postData;
        Assert.Equal(TestGame.AllianceId, (long)post["alliance_id"]);
        Assert.Equal(2002L, (long)post["invite_uid"]);

        // With the probe registered under the profile prefab path, OnInfoBtnPressed opens it and
        // the probe records the uid it was given.
        TestGame.Prefab<ProfileProbe>("Prefab/UI/PlayerProfile/PlayerProfileDlgDetail");
        panel.OnInfoBtnPressed();
        Assert.Equal(2002L, ProfileProbe.uid);
    }
}
