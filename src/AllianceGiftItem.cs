/*
 * Shows one alliance gift as a list row and keeps its text current. SetDetails stores the gift,
 * the player's state for it and its gift-type config, then draws at once. While the row is enabled
 * it also redraws on every second tick, so an unopened gift's countdown keeps moving. The open
 * button sends an open request and, on reply, redraws and reports the gift id through
 * onOpenPressed; the clear button only reports the id through onClearPressed. UpdateUI reads the
 * stored fields, so SetDetails must run before the row receives a tick.
 */
using UnityEngine;
using System.Collections;
using DB;
using System;
using I2.Loc;

public class AllianceGiftItem : MonoBehaviour
{
    public UISprite mGiftIcon;

    public UILabel mGiftTitle;

    public UILabel mDescription;

    public GameObject mOpenBtn;

    public GameObject mClearBtn;

    public Action<int> onClearPressed;

    public Action<int> onOpenPressed;

    private AllianceGiftData m_AllianceGift;

    private UserAllianceGiftData m_UserAllianceGift;

    private Gift_TypeInfo m_GiftTypeInfo;


    void OnEnable()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    void OnDisable()
    {
        // Instance is read only when IsAvailable is true.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    void OnSecond(int timestamp)
    {
        UpdateUI(timestamp);
    }

    /// <summary>
    /// Sets the details.
    /// </summary>
    /// <param name="allianceGift">Alliance gift.</param>
    /// <param name="userAllianceGift">The user's state of the alliance gift.</param>
    public void SetDetails(AllianceGiftData allianceGift, UserAllianceGiftData userAllianceGift)
    {
        this.m_AllianceGift = allianceGift;
        this.m_UserAllianceGift = userAllianceGift;
        this.m_GiftTypeInfo = ConfigManager.inst.DB_Gift_Type.GetData(allianceGift.typeId);
        // Draws right away with the current server time instead of waiting up to a second for the
        // next tick.
        UpdateUI(Oscillator.Instance.ServerTime.ServerTimestamp);
    }

    void UpdateUI(int timestamp)
    {
        int status = this.m_UserAllianceGift.status;
        int count = this.m_UserAllianceGift.rewardCount;
        int rewardID = this.m_UserAllianceGift.rewardId;
        int giftPoints = this.m_GiftTypeInfo.Gift_Points;
        mGiftTitle.text = this.m_GiftTypeInfo.ID;
        // Status 1 shows the open button and a countdown, 2 the reward and gift points, and 3 the
        // reward marked expired; any other value matches no case, so the buttons and text keep
        // what they showed before.
        switch (status)
        {
            case 1:
                mOpenBtn.SetActive(true);
                mClearBtn.SetActive(false);
                string description;
                // Only a strictly earlier expire counts as expired: expire 1000 at timestamp 940
                // gives lastSecond 60 for the countdown, and at timestamp 1000 the row still shows
                // a zero-second countdown.
                if (this.m_AllianceGift.expire < timestamp)
                {
                    description = "Expired!";
                    mDescription.text = description;
                    mOpenBtn.SetActive(false);
                    mClearBtn.SetActive(true);
                    break;
                }
                int lastSecond = this.m_AllianceGift.expire - timestamp;
                description = string.Format("[00AA00]Expires in: {0}", Utils.FormatTime(lastSecond, false));
                mDescription.text = description;
                break;
            case 2:
                mOpenBtn.SetActive(false);
                mClearBtn.SetActive(true);
                string rewardName = string.Empty;
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(rewardID);
                if (itemInfo != null)
                {
                    rewardName = ScriptLocalization.Get(itemInfo.Loc_Name_Id, true);
                }
                else
                {
                    // A missing item only logs; the row still shows the count and points with an
                    // empty name.
                    Debug.LogError("Can't find reward in shop: " + rewardID);
                }
                mDescription.text = string.Format("{0} x {1}            +{2} Gift Points", count, rewardName, giftPoints);
                break;
            case 3:
                mOpenBtn.SetActive(false);
                mClearBtn.SetActive(true);
                string clearedRewardName = string.Empty;
                ItemStaticInfo clearedItemInfo = ConfigManager.inst.DB_Items.GetItem(rewardID);
                if (clearedItemInfo != null)
                {
                    clearedRewardName = ScriptLocalization.Get(clearedItemInfo.Loc_Name_Id, true);
                }
                mDescription.text = string.Format("{0} x {1}            [dd0000]Expired!", count, clearedRewardName);
                break;
        }
    }

    public void OnOpenBtnPressed()
    {
        Hashtable postData = new Hashtable();
        postData.Add("gift_id", this.m_AllianceGift.giftId);
        MessageHub.inst.GetPortByAction("Gift:openAllianceGift").SendRequest(postData, OpenGiftCallback, true);
    }

    private void OpenGiftCallback(bool ret, object orgData)
    {
        // Redraws from the same stored objects whatever ret says, then passes the gift id on.
        this.SetDetails(this.m_AllianceGift, this.m_UserAllianceGift);
        if (onOpenPressed != null)
        {
            onOpenPressed(this.m_AllianceGift.giftId);
        }
    }

    public void OnClearBtnPressed()
    {
        // The row sends no request itself; the listener does the clearing.
        if (onClearPressed != null)
        {
            onClearPressed(this.m_AllianceGift.giftId);
        }
    }

}
