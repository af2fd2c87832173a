/*
 * Lists the player's alliance gifts under a bar that shows progress to the next gift level.
 * OnCreate subscribes to changes in the alliance-gift store and asks the server for the gifts;
 * both the reply and every store change rebuild the whole list through RefreshGiftList. Each row
 * is a clone of a prefab, stacked 230 units apart and wired back to OnClearGift and OnOpenPressed.
 * Clearing shows a wait overlay and sends one request per gift; on success it removes the gift
 * from both stores and rebuilds. OnFinalize removes the store subscription.
 */
using UnityEngine;
using UI;
using DB;
using System.Collections.Generic;
using I2.Loc;

public class AllianceGiftsDlg : Dialog
{
    /// <summary>
    /// Gift level's bar
    /// </summary>
    public UISprite mGiftLevelBar;
    /// <summary>
    /// The gift level label.
    /// </summary>
	public UILabel mGiftLevelLabel;
    /// <summary>
    /// Gift item prefab.
    /// </summary>
	public GameObject mGiftItemPrefab;
    /// <summary>
    /// The no data item.
    /// </summary>
	public GameObject mNoDataItem;
    /// <summary>
    /// Clears all gifts.
    /// </summary>
	public GameObject mClearAllBtn;
    /// <summary>
    /// Gift item list.
    /// </summary>
	public UIWidget mContainer;
    /// <summary>
    /// Show wait while updateding
    /// </summary>
	public GameObject mPleaseWaitDlg;

    /// <summary>
    /// Rows built by the latest refresh; each refresh destroys them and builds new ones.
    /// </summary>
    private List<GameObject> _entries = new List<GameObject>();

    public override void OnCreate(UIControler.UIParameter orgParam = null)
    {
        DBManager.inst.DB_AllianceGift.onDataChanged += OnGiftsUpdated;

        MessageHub.inst.GetPortByAction("Gift:getAllianceGift").SendRequest(null, OnGetAllianceGift, true);
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        DBManager.inst.DB_AllianceGift.onDataChanged -= OnGiftsUpdated;
    }

    void OnGetAllianceGift(bool ret, object data)
    {
        RefreshGiftList();
    }

    void RefreshGiftList()
    {
        for (int i = 0; i < _entries.Count; i++)
        {
            DestroyObject(_entries[i]);
        }
        _entries.Clear();

        AllianceData allianceData = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        int gift_level = ConfigManager.inst.DB_Gift_Level.GetLevelByPoints((int)allianceData.giftPoints);
        ConfigGift_Level giftConfig = ConfigManager.inst.DB_Gift_Level;
        // The bar measures against the next level's Total_Gift_Value: with 1500 points at level 2
        // and a level-3 total of 3000, fillAmount is 1500 / 3000 = 0.5.
        int totalPoint = giftConfig.GetDataByLevel(gift_level + 1).Total_Gift_Value;
        mGiftLevelLabel.text = string.Format("Gift Level {0} : {1} / {2}", gift_level, Utils.FormatThousands(allianceData.giftPoints.ToString()), totalPoint);
        mGiftLevelBar.fillAmount = (float)allianceData.giftPoints / totalPoint;

        Dictionary<long, AllianceGiftData>.ValueCollection gifts = DBManager.inst.DB_AllianceGift.Values;
        if (gifts.Count == 0)
        {
            mNoDataItem.SetActive(true);
        }
        else
        {
            mNoDataItem.SetActive(false);
        }

        // Height and row step both use 230, so three gifts give a 690-high container with rows at
        // the prefab's y, y - 230 and y - 460.
        mContainer.height = 230 * gifts.Count ;
        float offsetY = mGiftItemPrefab.transform.localPosition.y;
        // Set once any gift has a status other than 1, which decides whether Clear All is shown.
        bool noFree = false;
        foreach (AllianceGiftData data in gifts)
        {
            var go = Utils.DuplicateGOB(mGiftItemPrefab);
            go.SetActive(true);
            Utils.SetLPY(go, offsetY);
            offsetY -= 230;
                    
            var script = go.GetComponent<AllianceGiftItem>();
            var userAllianceGift = DBManager.inst.DB_UserAllianceGift.Get(data.giftId);
            if (userAllianceGift.status != 1)
            {
                noFree = true;
            }
            script.SetDetails(data, userAllianceGift);
            script.onClearPressed += OnClearGift;
            script.onOpenPressed += OnOpenPressed;
            _entries.Add(go);
        }

        if (noFree)
        {
            mClearAllBtn.SetActive(true);
        }
        else
        {
            mClearAllBtn.SetActive(false);
        }

        // Also ends a wait started by OnClearGift, since a successful clear comes back through
        // this rebuild.
        OnHideWait();
    }

    public void OnClearGift(int giftID)
    {
        OnShowWait();
        MessageHub.inst.GetPortByAction("Gift:clearAllianceGift").SendRequest(Utils.Hash("gift_id", giftID), (ret, data) =>
        {
            // On failure only the overlay is hidden; both stores keep the gift.
            if (!ret)
            {
                OnHideWait();
                return;
            }
            DBManager.inst.DB_AllianceGift.Remove(giftID);
            DBManager.inst.DB_UserAllianceGift.Remove(giftID);
            RefreshGiftList();
        }, true);
    }

    public void OnClearAllBtnPressed()
    {
        // Ids are gathered first so that no removal touches the store while it is being
        // enumerated.
        List<int> cleared = new List<int>();
        foreach (AllianceGiftData data in DBManager.inst.DB_AllianceGift.Values)
        {
            if (DBManager.inst.DB_UserAllianceGift.Get(data.giftId).status != 1)
            {
                cleared.Add(data.giftId);
            }
        }
        // One request per gift; each success rebuilds the list on its own.
        foreach (int giftID in cleared)
        {
            OnClearGift(giftID);
        }
    }

    /// <summary>
    /// Shows the clear all button once a gift is opened.
    /// </summary>
    /// <param name="giftId">Gift identifier.</param>
    public void OnOpenPressed(int giftId)
    {
        // Only reveals the button; the list is not rebuilt here.
        mClearAllBtn.SetActive(true);
    }

    /// <summary>
    /// Any change to a single gift rebuilds the entire list; the changed gift itself is not used.
    /// </summary>
    void OnGiftsUpdated(AllianceGiftData gift)
    {
        RefreshGiftList();
    }

    /// <summary>
    /// Returns to the previous dialog.
    /// </summary>
    public void OnCloseBtnPressed()
    {
        UIManager.inst.BackToPreDlg();
    }

    public void OnBackBtnPressed()
    {
        OnCloseBtnPressed();
    }

    /// <summary>
    /// Sets the waiting while doing something
    /// </summary>
    public void OnShowWait(){
        mPleaseWaitDlg.SetActive(true);
    }

    /// <summary>
    /// Hids the wait.
    /// </summary>
    public void OnHideWait(){
        mPleaseWaitDlg.SetActive(false);
    }
}
