using System.Collections;
using System.Linq;
using Funplus;
using UI;
using UnityEngine;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Config arguments come in key/value pairs; an odd count would read past the end of the array.
    /// </summary>
    private static void Start(params string[] config)
    {
        TestGame.Start();
        // A fresh account object, so bindings made by an earlier test do not carry over.
        FunplusAccount.Instance = new FunplusAccount();
        Hashtable table = ConfigTests.Table(new[] { "id", "value" });
        for (int i = 0; i < config.Length; i += 2)
        {
            // Each pair becomes its own row with a counting id: pairs at i = 0 and i = 2 become
            // rows "1" and "2".
            table[(i + 1).ToString()] = new ArrayList { config[i], config[i + 1] };
        }
        ConfigManager.inst.DB_GameConfig = new ConfigGameConfig();
        ConfigManager.inst.DB_GameConfig.BuildDB(table);
        TestGame.Prefab<AccountManagementPopup>("Prefab/UI/Account/AccountManagementPopup");
        TestGame.Prefab<ChooseConfirmationBox>(UIManager.PrefabRoot + UIManager.ConfirmationBoxPath);
    }

    private static AccountBindItem[] OpenRows()
    {
        UIManager.inst.OpenPopup("Account/AccountManagementPopup", null);
        // The rows are read from the popup's grid in child order, which the first test checks.
        return TestGame.Screen<AccountManagementPopup>().grid.GetComponentsInChildren<AccountBindItem>();
    }

    private static AccountBindItem Row(AccountBindItem[] rows, string iconSuffix)
    {
        // Single throws when no row, or more than one, has that icon, so the lookup also checks
        // that each icon appears once.
        return rows.Single(r => r.icon.spriteName == "icon_account_" + iconSuffix);
    }

    [Fact]
    public void ManagementPopupListsOfferedServicesInOrderAndReopensClean()
    {
        Start();
        Application.platform = RuntimePlatform.Android;
        // With the platform set to Android and one service removed from the offered set, exactly
        // four rows are expected, in this order.
        FunplusAccount.Instance.offered.Remove(FunplusAccountType.FPAccountTypeWechat);
        AccountBindItem[] rows = OpenRows();
        Assert.Equal(new[] { "icon_account_kingsgroup", "icon_account_facebook", "icon_account_googleplus", "icon_account_vk" },
            rows.Select(r => r.icon.spriteName));
        AccountManagementPopup popup = TestGame.Screen<AccountManagementPopup>();
        popup.OnCloseHandler();
        Assert.True(popup == null);
        AccountManager.Instance.BindAccount(FunplusAccountType.FPAccountTypeVK);
        // Reopening after a bind still gives four rows, so the popup rebuilds its rows rather than
        // adding to the old ones.
        Assert.Equal(4, OpenRows().Length);
    }

    [Fact]
    public void PlatformDecidesGooglePlayOrGameCenter()
    {
        Start();
        Application.platform = RuntimePlatform.IPhonePlayer;
        AccountBindItem[] rows = OpenRows();
        Assert.Contains(rows, r => r.icon.spriteName == "icon_account_gamecenter");
        Assert.DoesNotContain(rows, r => r.icon.spriteName == "icon_account_googleplus");
        TestGame.Screen<AccountManagementPopup>().OnCloseHandler();
        // After the iPhone popup is closed, the LinuxPlayer platform must also give four rows.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal(4, OpenRows().Length);
    }

    [Fact]
    public void RowsShowBoundAndUnboundStates()
    {
        // With kingsgroup_bind_reward set to 1, the unbound kingsGroup row shows the reward prompt
        // in red with its extra info visible.
        Start("kingsgroup_bind_reward", "1");
        // The empty callback is enough: the bind is in place before the popup is opened.
        FunplusAccount.Instance.Bind(FunplusAccountType.FPAccountTypeFacebook, ok => { });
        AccountBindItem[] rows = OpenRows();
        AccountBindItem facebook = Row(rows, "facebook"), kingsGroup = Row(rows, "kingsgroup");
        Assert.Equal("Bound", facebook.typeName.text);
        Assert.Equal(Color.green, facebook.typeName.color);
        Assert.True(facebook.unbind.gameObject.activeSelf);
        Assert.True(facebook.bind.gameObject.activeSelf);
        Assert.Equal("Switch", facebook.bindOrSwitch.text);
        Assert.Equal("Bind now for a reward", kingsGroup.typeName.text);
        Assert.Equal(Color.red, kingsGroup.typeName.color);
        Assert.True(kingsGroup.extraInfo.activeSelf);
        Assert.False(kingsGroup.unbind.gameObject.activeSelf);
        Assert.Equal("Not bound", Row(rows, "vk").typeName.text);

        // Binding from the row itself updates that row in place, without reopening the popup.
        kingsGroup.OnBindOrReplace();
        Assert.Equal("Bound", kingsGroup.typeName.text);
        Assert.False(kingsGroup.extraInfo.activeSelf);
    }

    [Fact]
    public void ReplaceLockHidesSwitch()
    {
        Start("account_replace_lock", "1");
        FunplusAccount.Instance.Bind(FunplusAccountType.FPAccountTypeFacebook, ok => { });
        AccountBindItem facebook = Row(OpenRows(), "facebook");
        Assert.False(facebook.bind.gameObject.activeSelf);
        Assert.True(facebook.unbind.gameObject.activeSelf);
        // With the replace lock set, the switch button is hidden and the unbind button is expected
        // at the bind button's position.
        Assert.Equal(facebook.bind.transform.localPosition, facebook.unbind.transform.localPosition);
    }

    [Fact]
    public void UnbindingLastAccountOnlyWarnsOtherwiseConfirmBoxUnbinds()
    {
        Start();
        FunplusAccount.Instance.Bind(FunplusAccountType.FPAccountTypeFacebook, ok => { });
        AccountBindItem[] rows = OpenRows();
        AccountBindItem facebook = Row(rows, "facebook");
        // Facebook is the only bound account here, so unbinding gives a warning box with one
        // centre button and no confirm.
        facebook.OnUnBind();
        ChooseConfirmationBox box = TestGame.Screen<ChooseConfirmationBox>();
        Assert.True(box.centerButton.gameObject.activeSelf);
        Assert.False(box.rightButton.gameObject.activeSelf);
        Assert.Equal("This is your only bound account and cannot be unbound.", box.contentLabel.text);
        box.OnCenterPressed();
        Assert.True(AccountManager.Instance.IsBind(FunplusAccountType.FPAccountTypeFacebook));

        // Binding VK makes two bound accounts, so the second unbind attempt gets a cancel/confirm
        // box instead of the warning.
        Row(rows, "vk").OnBindOrReplace();
        facebook.OnUnBind();
        box = TestGame.Screen<ChooseConfirmationBox>();
        // The texts stay reversed as the code has them: cancel on the left, confirm on the right.
        Assert.Equal("CANCEL", box.leftLabel.text);
        Assert.Equal("CONFIRM", box.rightLabel.text);
        box.OnRightPressed();
        Assert.False(AccountManager.Instance.IsBind(FunplusAccountType.FPAccountTypeFacebook));
        Assert.Equal("Not bound", facebook.typeName.text);
        // Confirming unbinds Facebook, refreshes its row to "Not bound" and destroys the box.
        Assert.True(box == null);
    }

    [Fact]
    public void BindInfoRendererFillsLabelsAndOpensTheAccountLink()
    {
        Start("kingsgroup_account_address", "https://config.example/account");
        // The placeholder builds the component with blank children for its serialized fields, so
        // the labels it sets exist.
        AccountBindInfoRenderer info = Object.Instantiate(Placeholder.Build(typeof(AccountBindInfoRenderer))).GetComponent<AccountBindInfoRenderer>();
        info.SetExtra("extra");
        info.SetAccount("KingsGroup", "42", true);
        Assert.Equal("42", info.m_AccountId.text);
        // The extra info set just before is hidden again by SetAccount.
        Assert.False(info.m_extraInfo.gameObject.activeSelf);
        Assert.Equal("[u]Account Platform[-]", info.m_link.text);
        info.OnLinkClick();
        // The first click uses the config address; once the manifest holds an sdk address, the
        // second click opens that one, and both are recorded in order.
        NetApi.inst.Manifest["sdk"] = new Hashtable { { "kg_account_server_url", "https://sdk.example/account" } };
        info.OnLinkClick();
        Assert.Equal(new[] { "https://config.example/account", "https://sdk.example/account" }, Application.openedURLs);
    }

    [Fact]
    public void BindPopupClosesOnceAndOpensManagement()
    {
        Start();
        TestGame.Prefab<BindAccountPopup>("Prefab/UI/Account/BindAccountPopup");
        int closed = 0;
        // The callback counts closes: the bind handler followed by the close handler must call it
        // only once in total.
        UIManager.inst.OpenPopup("Account/BindAccountPopup", new BindAccountPopup.Parameter { closeCallBack = () => closed++ });
        BindAccountPopup popup = TestGame.Screen<BindAccountPopup>();
        popup.OnBindHandler();
        popup.OnCloseHandler();
        Assert.Equal(1, closed);
        Assert.True(popup == null);
        Assert.NotNull(TestGame.Screen<AccountManagementPopup>());
    }

    [Fact]
    public void MoveSlotShowsItemAndCount()
    {
        // No Start call is needed: the slot is built from a placeholder prefab alone.
        AccountMoveSlot slot = Object.Instantiate(Placeholder.Build(typeof(AccountMoveSlot))).GetComponent<AccountMoveSlot>();
        slot.SetData(3001, 5);
        ItemIconRenderer icon = slot.GetComponentInChildren<ItemIconRenderer>();
        Assert.Equal("5", icon.count.text);
        // The icon texture is loaded from "Texture/ItemIcons/" plus the item id, here 3001.
        Assert.Equal("Texture/ItemIcons/3001", icon.icon.mainTexture.name);
    }
}
