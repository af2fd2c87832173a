/*
 * Builds a popup listing one AccountBindItem per account type that AccountManager allows, creating
 * the items on open and destroying them on close. Items are cloned from itemPrefab under the grid
 * and recorded in _totals. On close they are cleared and destroyed, so each open starts from an
 * empty list.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using Funplus;

public class AccountManagementPopup : Popup
{
    public AccountBindItem itemPrefab;

    public UIGrid grid;

    public UIScrollView scroll;

    /// <summary>
    /// Tracks every item created by AddItem so that OnClose can clear and destroy them.
    /// </summary>
    List<AccountBindItem> _totals = new List<AccountBindItem>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Each item is cleared before its GameObject is destroyed, and the list is emptied
        // afterwards so a later open holds no destroyed references.
        for (int i = 0; i < _totals.Count; ++i)
        {
            _totals[i].Clear();
            Destroy(_totals[i].gameObject);
        }
        _totals.Clear();
    }

    AccountBindItem AddItem(FunplusAccountType type)
    {
        var go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
        NGUITools.SetActive(go, true);
        var item = go.GetComponent<AccountBindItem>();
        item.SetData(type);
        _totals.Add(item);
        return item;
    }

    void UpdateUI()
    {
        if (AccountManager.Instance.CanShowKG())
        {
            AddItem(FunplusAccountType.FPAccountTypeKingsGroup);
        }

        if (AccountManager.Instance.CanShowWechat())
        {
            AddItem(FunplusAccountType.FPAccountTypeWechat);
        }

        if (AccountManager.Instance.CanShowFacebook())
        {
            AddItem(FunplusAccountType.FPAccountTypeFacebook);
        }

        // Google Play is offered only on Android, and only when its check passes; on iPhone, Game
        // Center is added with no check; other platforms get neither.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AccountManager.Instance.CanShowGoolgePlay())
            {
                AddItem(FunplusAccountType.FPAccountTypeGooglePlus);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AddItem(FunplusAccountType.FPAccountTypeGameCenter);
        }

        if (AccountManager.Instance.CanShowVK())
        {
            AddItem(FunplusAccountType.FPAccountTypeVK);
        }
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnHelp()
    {
        AccountManager.Instance.ShowFASQs();
    }
}
