/*
 * Shows the state of either the wonder or one of its towers in a kingdom, chosen by the opening
 * Parameter: a nonzero towerId selects the tower. OnOpen stores the IDs, toggles the locked or
 * normal view from cached wonder data and sends the matching load request. The response callback
 * keeps the raw payload, builds the state data object from the local database, fills the labels
 * and occupy detail, then attaches the tab handler and selects the first tab. Update rewrites the
 * countdown label every frame, and OnClose releases the banner texture and resets the details.
 */
using DB;
using UI;
using UnityEngine;

public class WonderStatePopup : Popup
{
    //Tab1 Occupy//Tab2 Record//Tab3 HallOfFame
    public UILabel title;
    public UIButtonBar bar;
    public GameObject[] contents;
    public UILabel desc;
    public UILabel remainTime;

    public WonderOccupyDetail occupy;
    public WonderRecordDetail recoders;
    public WonderHallOfFameDetail hallOfFame;

    /// <summary>
    /// Built by CreateData after the load response; null before that and after close, which is what
    /// lets Update skip work.
    /// </summary>
    private StateUIBaseData data;
    private long worldId;
    private long towerId;

    public GameObject normal;
    public GameObject unOpen;
    public UILabel unopenLabel;
    public GameObject content;
    public UITexture image;
    private object payload;

    /// <summary>
    /// Set when the component is destroyed so a late request callback or Update does not touch
    /// destroyed widgets.
    /// </summary>
    private bool isDestroy;
    private bool isWonder = true;

    private void HideTabContents()
    {
        for (int i = 0; i < contents.Length; i++)
        {
            NGUITools.SetActive(contents[i], false);
        }
    }

    private void OnSelectedItem(int index)
    {
        switch (index)
        {
            // The occupy tab needs no refresh here because UpdateUI already gave it data and
            // payload.
            case 0:
                break;

            case 1:
                recoders.SetData(data);
                break;

            case 2:
                hallOfFame.SetData(data);
                break;
        }
        // All tab roots are hidden first so that exactly the selected one stays active; index must
        // be within the contents array.
        HideTabContents();
        NGUITools.SetActive(contents[index], true);
    }

    private void AddEventHandler()
    {
        bar.OnSelectedHandler = OnSelectedItem;
    }

    private void RemoveEventHandler()
    {
        bar.OnSelectedHandler = null;
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void Clear()
    {
        payload = null;
        occupy.Clear();
        recoders.Clear();
        hallOfFame.Clear();
        // Releases the banner texture that OnOpen built, keeping Build and Release paired across
        // open and close.
        BuilderFactory.Instance.Release(image);
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // The cast assumes the popup is always opened with a WonderStatePopup.Parameter; any other
        // type gives null here and fails on the next line.
        Parameter parameter = orgParam as Parameter;
        worldId = parameter.worldId;
        towerId = parameter.towerId;
        LoadData(parameter.worldId, parameter.towerId);
        BuilderFactory.Instance.Build(image, "Texture/GUI_Textures/avalon_state_top_banner", null, true, false, true, string.Empty);
    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    private void LoadData(long worldId, long towerId = 0)
    {
        string url = "wonder:loadWonderData";
        System.Collections.Hashtable postData = Utils.Hash("kingdom_id", worldId);
        DB.WonderData wonderData = DBManager.inst.DB_Wonder.Get(worldId);
        // The locked view depends only on the wonder's state, even when a tower was requested; a
        // tower just gets the coming-soon text instead of the introduction.
        if (wonderData != null && wonderData.State == "unOpen")
        {
            string lockTextId = "throne_introduction_description";
            if (towerId > 0)
            {
                lockTextId = "throne_coming_soon_announcement";
            }

            unopenLabel.text = I2.Loc.ScriptLocalization.Get(lockTextId, true);
            NGUITools.SetActive(unOpen, true);
            NGUITools.SetActive(normal, false);
        }
        else
        {
            NGUITools.SetActive(unOpen, false);
            NGUITools.SetActive(normal, true);
        }
        // A tower uses its own endpoint and adds tower_id to the same kingdom_id body.
        if (towerId > 0)
        {
            isWonder = false;
            url = "wonder:loadWonderTowerData";
            postData.Add("tower_id", towerId);
        }
        RequestManager.inst.SendRequest(url, postData, OnLoadDataCallback, true);
    }

    private void OnLoadDataCallback(bool success, object result)
    {
        // The response can arrive after the popup was destroyed, so nothing is built then.
        if (isDestroy)
            return;
        payload = result;
        CreateData();
        UpdateUI();
        // The tab handler is attached only after data exists, since tabs 1 and 2 pass data to
        // their details.
        AddEventHandler();
        bar.SelectedIndex = 0;
    }

    private void CreateData()
    {
        // Tower takes precedence over wonder; with both IDs zero data stays null and UpdateUI
        // would fail on data.Title.
        data = null;
        if (towerId > 0)
        {
            WonderTowerData wonderTowerData = DBManager.inst.DB_WonderTower.Get(towerId, worldId);
            data = new TowerStateUIData();
            data.Data = wonderTowerData;
        }
        else if (worldId > 0)
        {
            WonderData wonderData = DBManager.inst.DB_Wonder.Get(worldId);
            data = new WonderStateUIData();
            data.Data = wonderData;
        }
    }

    private void UpdateUI()
    {
        if (isDestroy)
            return;
        NGUITools.SetActive(content, true);
        occupy.SetData(data, payload);

        title.text = data.Title;
        remainTime.text = Utils.FormatTime(data.RemainTime, false, false, true);
        desc.text = data.Desc;

        WonderData wonderData = DBManager.inst.DB_Wonder.Get(worldId);
        // A fighting wonder with no owner has no meaningful countdown, so the time row and
        // description are hidden; this checks the wonder even when showing a tower.
        if(wonderData != null && wonderData.State == "fighting" && wonderData.OWNER_ALLIANCE_ID <= 0)
        {
            NGUITools.SetActive(remainTime.transform.parent.gameObject, false);
            NGUITools.SetActive(desc.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(remainTime.transform.parent.gameObject, true);
            NGUITools.SetActive(desc.gameObject, true);
        }
    }

    private void Update()
    {
        if (isDestroy || data == null)
            return;

        // Used only when the wonder is fighting without an owner; every other state shows
        // data.RemainTime.
        int remainSeconds = 28800; //default time 

        WonderData wonderData = DBManager.inst.DB_Wonder.Get(worldId);
        if (wonderData != null)
        {
            if (wonderData.State == "fighting")
            {
                if (wonderData.OWNER_ALLIANCE_ID > 0)
                {
                    remainSeconds = (int)data.RemainTime;
                }
            }
            else
            {
                remainSeconds = (int)data.RemainTime;
            }

            // The label is updated only when the wonder's data exists, even when a tower is shown.
            this.remainTime.text = Utils.FormatTime(remainSeconds, false, false, true);
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Clear runs before the handler is removed and data dropped, so the details are reset
        // while data is still set.
        Clear();
        RemoveEventHandler();
        data = null;
    }

    public class Parameter : PopupParameter
    {
        public long worldId;
        public long towerId;
    }
}
