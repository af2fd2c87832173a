/*
 * Shows a popup that lists alliances from the score-rank request, sorted by ore and then by score,
 * and shows the ore-holding buildings of the selected alliance. OnShow loads the building configs,
 * sets up the item pools and event hooks, and requests the rank list. The response builds the
 * alliance items and selects one, which requests that alliance's ore info. The result is turned
 * into an AllianceWarOreModel and the building items are built from it. The model gathers the
 * alliance's fortress and temple data from the local DB, and its static helpers turn one
 * building's data into status text, a State value, ore and loss speed. The raw ore response is
 * kept so fortress or temple change events can rebuild the model without a new request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;
using I2.Loc;

public class AllianceWarOreDistributionPopup : Popup
{
    /// <summary>
    /// SelectAllianceID picks which alliance is selected once the rank list arrives. If the
    /// parameter is null or no listed alliance matches, the first one (index 0) is selected.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public long SelectAllianceID;
    }

    /// <summary>
    /// Inspector references. Both templates are hidden and used as the prototypes for the pools.
    /// </summary>
    [Serializable]
    private class Panel
    {
        public AllianceWarOreAllianceItem AllianceItemTemplate;
        public UIScrollView ScrollViewAlliance;
        public UIGrid GridAlliance;
        public UIViewport Viewport;

        public AllianceWarOreBuildingItem BuildingItemTemplate;
        public UIScrollView ScrollViewBuilding;
        public UIGrid GridBuilding;

        /// <summary>
        /// Applied to each building item's localScale, so 0.6 draws every building item at 60% of
        /// its template size.
        /// </summary>
        public float BuildingItemScaleFactor = 0.6f;
    }
    private AllianceWarRankItemData currentAllianceData; //当前查看的同盟的数据
    private AllianceWarOreModel oreDistData; //同盟矿分配数据
    /// <summary>
    /// Raw hashtable from the last successful loadGroupOreInfo response, reused by the fortress and
    /// temple change handlers.
    /// </summary>
    private Hashtable oreOrgData;
    [SerializeField] private AllianceWarOreDistributionPopup.Panel panel;
    private GameObjectPool poolAllianceItem = new GameObjectPool(); //同盟的对象池
    private GameObjectPool poolBuildingItem = new GameObjectPool(); //建筑的对象池

    private List<AllianceWarOreAllianceItem> allianceItemList = new List<AllianceWarOreAllianceItem>(); //同盟的Item列表
    private List<AllianceWarOreBuildingItem> buildingItemList = new List<AllianceWarOreBuildingItem>(); //建筑的Item列表
    private List<AllianceWarRankItemData> allianceDataList = new List<AllianceWarRankItemData>(); //同盟的数据列表

    /// <summary>
    /// The order of this list sets the display order: every config of the first category comes
    /// before any of the second, and so on.
    /// </summary>
    private List<int> BUILDING_CATEGORIES = new List<int>()
    {
        0,
        9,
        1,
    }; //参与矿分配的建筑种类
    private List<AllianceBuildingStaticInfo> buildingInfoList = new List<AllianceBuildingStaticInfo>(); //建筑配置数据列表

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        AllianceWarOreDistributionPopup.Parameter param = orgParam as AllianceWarOreDistributionPopup.Parameter;

        // Cleared first so that showing the popup again does not append the same configs a second
        // time.
        buildingInfoList.Clear();
        for (int i = 0; i < BUILDING_CATEGORIES.Count; ++i)
        {
            int category = BUILDING_CATEGORIES[i];

            List<AllianceBuildingStaticInfo> tempBuildingInfoList = ConfigManager.inst.DB_AllianceBuildings.GetTotalBuildings(category); //根据种类获取建筑配置数据
            buildingInfoList.AddRange(tempBuildingInfoList);
        }

        //刷新UI时需要的prefab模板的初始化操作
        panel.AllianceItemTemplate.gameObject.SetActive(false);
        panel.BuildingItemTemplate.gameObject.SetActive(false);
        // Pooled items are parented under their grids, so Reposition on each grid lays out exactly
        // the pooled items.
        poolAllianceItem.Initialize(panel.AllianceItemTemplate.gameObject, panel.GridAlliance.gameObject);
        poolBuildingItem.Initialize(panel.BuildingItemTemplate.gameObject, panel.GridBuilding.gameObject);

        // These subscriptions, and the popup ones below, are removed again in OnHide.
        DBManager.inst.DB_AllianceFortress.onDataChanged += OnFortressDataChanged; //联盟要塞数据变化回调
        DBManager.inst.DB_AllianceTemple.onDataChanged += OnTempleDataChanged; //联盟圣殿数据变化回调

        var getScoreParam = new System.Collections.Hashtable();
        //批量获取联盟数据
        RequestManager.inst.SendRequest("AC:getScoreRank", getScoreParam, (bool result, object orgData) =>
        {
            // Unity's overloaded == is true for a destroyed object, so a response that arrives
            // after the popup is gone is dropped.
            if (this == null)
                return;

            if (result == false)
                return;

            allianceDataList.Clear();
            var hash = orgData as Hashtable;
            ArrayList values = new ArrayList();
            DatabaseTools.UpdateData(hash, "rank", ref values);

            var index = 0;
            for (int i = 0; i < values.Count; i++)
            {
                Hashtable vHash = values[i] as Hashtable;
                AllianceWarRankItemData data = new AllianceWarRankItemData();
                data.Decode(vHash);

                allianceDataList.Add(data);
            }

            // On an empty list the method returns before UpdateAlliance, so SelectAlliance never
            // indexes an empty item list, and any earlier items stay on screen.
            if (allianceDataList.Count <= 0)
                return;

            //相同排名按得分排序
            allianceDataList.Sort((AllianceWarRankItemData rankA, AllianceWarRankItemData rankB) =>
            {
                if (rankA.Ore != rankB.Ore)
                    return (int)(rankB.Ore - rankA.Ore);
                else
                    return (int)(rankB.Score - rankA.Score);
            });

            //找到要查看的同盟的索引
            for (int i = 0; i < allianceDataList.Count; i++)
            {
                AllianceWarRankItemData data = allianceDataList[i];
                if (param != null && data.AllianceId == param.SelectAllianceID)
                {
                    index = i;
                }
            }

            UpdateAlliance();
            SelectAlliance(index);
        }, true);

        // Keeps the viewport hidden while another popup covers this one; see OnOtherPopupOpened
        // and OnOtherPopupClosed.
        UIManager.inst.onPopupOpened += OnOtherPopupOpened;
        UIManager.inst.onPopupClosed += OnOtherPopupClosed;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        DBManager.inst.DB_AllianceFortress.onDataChanged -= OnFortressDataChanged;
        DBManager.inst.DB_AllianceTemple.onDataChanged -= OnTempleDataChanged;

        // Click listeners are cleared and the items disposed before the pools are cleared.
        foreach (var item in allianceItemList)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
            item.Dispose();
        }
        foreach (var item in buildingItemList)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
            item.Dispose();
        }
        poolAllianceItem.Clear();
        poolBuildingItem.Clear();
        // Turned back on so that the next show starts with the viewport visible, even if another
        // popup had hidden it.
        panel.Viewport.gameObject.SetActive(true);
        UIManager.inst.onPopupOpened -= OnOtherPopupOpened;
        UIManager.inst.onPopupClosed -= OnOtherPopupClosed;
    }

    /// <summary>
    /// Runs on every popup opening and hides the viewport whenever this popup is no longer the top
    /// one. OnOtherPopupClosed shows it again only once this popup is on top.
    /// </summary>
    private void OnOtherPopupOpened()
    {
        if (!UIManager.inst.IsTopPopup(ID))
        {
            panel.Viewport.gameObject.SetActive(false);
        }
    }

    private void OnOtherPopupClosed()
    {
        if (UIManager.inst.IsTopPopup(ID))
        {
            panel.Viewport.gameObject.SetActive(true);
        }
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    /// <summary>
    /// Closes the popup first, then moves the map to the clicked building's tile using K, X and Y.
    /// </summary>
    private void OnCoordClick(Coordinate coord)
    {
        UIManager.inst.ClosePopup(ID, null);
        LPTile curtile = new LPTile();
        curtile.k = coord.K;
        curtile.x = coord.X;
        curtile.y = coord.Y;
        LinkerHub.Instance.LHGotoTile(curtile);
    }

    private void OnFortressDataChanged(AllianceFortressData data)
    {
        // Changes are ignored until the first ore response has built a model. They are also
        // ignored for alliances outside the rank list. A change to any listed alliance, not only
        // the one being viewed, rebuilds the model for the current alliance.
        if (oreDistData == null || !CheckAlliance(data.allianceId))
            return;

        // The model is built again from the last ore response, so a building built since then
        // is collected too.
        oreDistData = new AllianceWarOreModel();
        oreDistData.Init(currentAllianceData.AllianceId, oreOrgData);
        UpdateBuilding();
    }

    private void OnTempleDataChanged(AllianceTempleData data)
    {
        if (oreDistData == null || !CheckAlliance(data.allianceId))
            return;

        // Same rebuild as the fortress handler, driven by temple changes.
        oreDistData = new AllianceWarOreModel();
        oreDistData.Init(currentAllianceData.AllianceId, oreOrgData);
        UpdateBuilding();
    }

    /// <summary>
    /// Returns the previous items to the pool, then adds one item per entry in the sorted data
    /// list. The item list therefore keeps the same indexes as allianceDataList, which
    /// SelectAlliance and the selection index depend on.
    /// </summary>
    private void UpdateAlliance()
    {
        foreach (var item in allianceItemList)
        {
            poolAllianceItem.Release(item.gameObject);
        }
        allianceItemList.Clear();

        for (int i = 0; i < allianceDataList.Count; i++)
        {
            AllianceWarRankItemData itemData = allianceDataList[i];
            AllianceWarOreAllianceItem item = poolAllianceItem.AddChild(panel.GridAlliance.gameObject).GetComponent<AllianceWarOreAllianceItem>();
            item.gameObject.SetActive(true);
            allianceItemList.Add(item);

            item.SetData(itemData);
            item.CallbackClick = OnAllianceItemClick;
        }

        panel.AllianceItemTemplate.gameObject.SetActive(false);
        panel.GridAlliance.Reposition();
        
        // The viewport gets the UI camera before it is turned on.
        panel.Viewport.sourceCamera = UIManager.inst.ui2DCamera;
        panel.Viewport.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one item per configured building, not per existing building. A config with no
    /// matching building gets null data, which the item receives as is. This needs oreDistData to
    /// be set, which the ore-info response or the change handlers do before calling it.
    /// </summary>
    private void UpdateBuilding()
    {
        foreach (var item in buildingItemList)
        {
            poolBuildingItem.Release(item.gameObject);
        }
        buildingItemList.Clear();

        for (int i = 0; i < buildingInfoList.Count; i++)
        {
            AllianceWarOreBuildingItem item = poolBuildingItem.AddChild(panel.GridBuilding.gameObject).GetComponent<AllianceWarOreBuildingItem>();
            // The position is reset because a pooled object can come back with the transform it
            // had before.
            item.transform.localScale = Vector3.one * panel.BuildingItemScaleFactor;
            item.transform.localPosition = Vector3.zero;
            item.gameObject.SetActive(true);
            buildingItemList.Add(item);

            AllianceBuildingStaticInfo info = buildingInfoList[i];
            object data = oreDistData.GetDataByConfigID(info.internalId);
            item.SetData(info, data, OnCoordClick);
        }

        panel.BuildingItemTemplate.gameObject.SetActive(false);
        panel.GridBuilding.Reposition();
    }

    /// <summary>
    /// Turns the clicked item back into its list index, which matches its index in
    /// allianceDataList.
    /// </summary>
    private void OnAllianceItemClick(AllianceWarOreAllianceItem item)
    {
        int index = allianceItemList.IndexOf(item);
        SelectAlliance(index);
    }

    /// <summary>
    /// Marks the item and records its data at once. The building list changes only when the
    /// ore-info request succeeds, so a failed request leaves the previous buildings shown.
    /// </summary>
    private void SelectAlliance(int index)
    {
        AllianceWarOreAllianceItem item = allianceItemList[index];
        item.Select();
        currentAllianceData = item.Data;

        Hashtable postData = Utils.Hash(
                "alliance_id", currentAllianceData.AllianceId
                );
        RequestManager.inst.SendRequest("AC:loadGroupOreInfo", postData, (bool result, object orgData) =>
        {
            if (this == null)
                return;

            if (result == false)
                return;

            // The response is kept for the change handlers, and a fresh model is built so
            // buildings from a previously viewed alliance are not carried over.
            oreOrgData = orgData as Hashtable;
            oreDistData = new AllianceWarOreModel();
            oreDistData.Init(currentAllianceData.AllianceId, oreOrgData);
            UpdateBuilding();
        }, true);
    }

    /// <summary>
    /// Linear search over the rank list. It returns false whenever that list is empty.
    /// </summary>
    private bool CheckAlliance(long allianceID)
    {
        for (int i = 0; i < allianceDataList.Count; ++i)
        {
            if (allianceID == allianceDataList[i].AllianceId)
                return true;
        }
        return false;
    }
}

/// <summary>
/// Holds one alliance's ore score and its fortress and temple data. Its static helpers classify a
/// single building data object, and any other type falls through to neutral defaults.
/// </summary>
public class AllianceWarOreModel
{
    public long Score; //联盟矿分配总分数
    /// <summary>
    /// Read once, when the class is first initialized, with 0 passed as the fallback argument.
    /// </summary>
    public static readonly long AC_ROB_FREQUENCY = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_ore_robbing_frequency", 0L);

    /// <summary>
    /// Holds AllianceFortressData and AllianceTempleData values as plain objects, so every reader
    /// tells them apart with type checks.
    /// </summary>
    private List<object> buildingDataList = new List<object>(); //联盟要塞或联盟圣殿数据列表

    public enum State
    {
        Fight, //抢矿中
        SelfFight, //自己抢矿中
        Uncompleted, //未完成建造
        NotConstruct, //未建造
        Constructing, //建造中
        Constructed, //已建造
        Empty,
    };

    /// <summary>
    /// Only Score comes from the response; the buildings come from the local DB. A null response
    /// leaves Score at 0 and the list empty, so every lookup returns null. Entries are appended, so
    /// callers create a new instance instead of calling Init twice.
    /// </summary>
    public void Init(long allianceID, Hashtable orgData)
    {
        if (orgData == null)
            return;

        DatabaseTools.UpdateData(orgData, "score", ref Score);

        List<AllianceFortressData> fortressDataList = DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceID);
        foreach (AllianceFortressData data in fortressDataList)
        {
            buildingDataList.Add(data);
        }

        AllianceTempleData allianceTemple = DBManager.inst.DB_AllianceTemple.GetByAllianceID(allianceID);
        if (allianceTemple != null)
        {
            buildingDataList.Add(allianceTemple);
        }
    }

    /// <summary>
    /// Returns the first fortress or temple whose ConfigId matches. It returns null when nothing
    /// matches, which callers treat as not built.
    /// </summary>
    public object GetDataByConfigID(long configID)
    {
        for (int i = 0; i < buildingDataList.Count; ++i)
        {
            var value = buildingDataList[i];
            if (value is AllianceFortressData)
            {
                if ((value as AllianceFortressData).ConfigId == configID)
                    return value;
            }
            else if (value is AllianceTempleData)
            {
                if ((value as AllianceTempleData).ConfigId == configID)
                    return value;
            }
        }
        return null;
    }

    /// <summary>
    /// Sums AcOre over all held buildings. For example, a fortress with 300 and a temple with 200
    /// give 500.
    /// </summary>
    public long GetCurrentOre()
    {
        long ore = 0;
        for (int i = 0; i < buildingDataList.Count; ++i)
        {
            var value = buildingDataList[i];
            ore += GetBuildingCurrentOre(value);
        }
        return ore;
    }

    /// <summary>
    /// Any other type, including null, yields a default Coordinate.
    /// </summary>
    public static Coordinate GetBuildingLocation(object data)
    {
        if (data is AllianceFortressData)
        {
            AllianceFortressData value = data as AllianceFortressData;
            return value.Location;
        }
        else if (data is AllianceTempleData)
        {
            AllianceTempleData value = data as AllianceTempleData;
            return value.Location;
        }
        return new Coordinate();
    }

    //是否已建造
    //has attribute data
    public static string GetBuildingStatus(object data)
    {
        string status = string.Empty;
        if (data == null)
        {
            // With null data, both ids stay 0 and no override runs unless the player's
            // AcAllianceId is 0 with a nonzero besieger, so null normally shows the not-built
            // text.
            status = "alliance_fort_status_not_built"; //未建造
        }

        long allianceID = 0;
        long besiegeAllianceID = 0;
        if (data is AllianceFortressData)
        {
            AllianceFortressData fortressData = data as AllianceFortressData;
            allianceID = fortressData.allianceId;
            besiegeAllianceID = fortressData.AcOwnerAllianceID;
            switch (fortressData.State)
            {
                // "unComplete" and "building" map to the same key here. Any other state reads as
                // not being plundered.
                case "unComplete": //未完成建造
                    status = "alliance_fort_status_not_complete";
                    break;
                case "building": // 建造中
                    status = "alliance_fort_status_not_complete";
                    break;
                default:
                    status = "alliance_war_no_plundering_name"; //"无人掠夺"
                    break;
            }
        }
        else if (data is AllianceTempleData)
        {
            AllianceTempleData templeData = data as AllianceTempleData;
            allianceID = templeData.allianceId;
            besiegeAllianceID = templeData.AcOwnerAllianceID;
            switch (templeData.State)
            {
                case "unComplete": //未完成建造
                    status = "alliance_fort_status_not_complete";
                    break;
                case "building": // 建造中
                    status = "alliance_fort_status_not_complete";
                    break;
                default:
                    status = "alliance_war_no_plundering_name"; //"无人掠夺"
                    break;
            }
        }

        if (allianceID == PlayerData.inst.userData.AcAllianceId)
        {
            if (besiegeAllianceID != 0)
            {
                if (besiegeAllianceID == PlayerData.inst.userData.AcAllianceId)
                {
                    status = "alliance_war_this_protecting_name"; // "本盟存储中"
                }
                else
                {
                    status = "alliance_war_plundering_name"; // "正在遭受掠夺"
                }
            }
        }
        else
        {
            if (besiegeAllianceID != 0)
            {
                if (besiegeAllianceID == PlayerData.inst.userData.AcAllianceId)
                {
                    status = "alliance_war_this_plundering_name"; // "本盟正在掠夺"
                }
                else if (besiegeAllianceID != allianceID)
                {
                    status = "alliance_war_plundering_name"; // "正在遭受掠夺"
                }
            }
        }

        // Reached for a non-null object of another type with no besieger; it falls back to the
        // not-plundered key.
        if (string.IsNullOrEmpty(status))
        {
            status = "alliance_war_no_plundering_name";
        }

        return ScriptLocalization.Get(status, true);
    }

    /// <summary>
    /// A positive ore loss speed means the building is being fought over. It returns SelfFight when
    /// the owner id equals the player's allianceId, and Fight otherwise. Without loss, "unComplete"
    /// gives Uncompleted, "building" gives Constructing, and every other state gives Constructed.
    /// Null or other types give NotConstruct, and Empty is never returned.
    /// </summary>
    public static State GetBuildingFightState(object data)
    {
        if (data == null)
            return State.NotConstruct;

        if (data is AllianceFortressData)
        {
            AllianceFortressData value = data as AllianceFortressData;
            if (value.GetOreLostSpeed() > 0)
            {
                if (value.AcOwnerAllianceID == PlayerData.inst.userData.allianceId)
                {
                    return State.SelfFight;
                }
                else
                {
                    return State.Fight;
                }
            }
            else
            {
                switch (value.State)
                {
                    case "unComplete":
                        return State.Uncompleted;
                    case "building":
                        return State.Constructing;
                    default:
                        break;
                }
            }
            return State.Constructed;
        }
        else if (data is AllianceTempleData)
        {
            AllianceTempleData value = data as AllianceTempleData;
            if (value.GetOreLostSpeed() > 0)
            {
                if (value.AcOwnerAllianceID == PlayerData.inst.userData.allianceId)
                {
                    return State.SelfFight;
                }
                else
                {
                    return State.Fight;
                }
            }
            else
            {
                switch (value.State)
                {
                    case "unComplete":
                        return State.Uncompleted;
                    case "building":
                        return State.Constructing;
                    default:
                        break;
                }
            }
            return State.Constructed;
        }

        return State.NotConstruct;
    }
    

    /// <summary>
    /// Applies the same branches as GetBuildingFightState, with the same results for each case.
    /// </summary>
    public static State GetBuildingState(object data)
    {
        if (data == null)
            return State.NotConstruct;

        if (data is AllianceFortressData)
        {
            AllianceFortressData value = data as AllianceFortressData;
            if (value.GetOreLostSpeed() > 0)
            {
                if (value.AcOwnerAllianceID == PlayerData.inst.userData.allianceId)
                {
                    return State.SelfFight;
                }
                else
                {
                    return State.Fight;
                }
            }
            else
            {
                switch (value.State)
                {
                    case "unComplete":
                        return State.Uncompleted;
                    case "building":
                        return State.Constructing;
                    default:
                        break;
                }
            }
            return State.Constructed;
        }
        else if (data is AllianceTempleData)
        {
            AllianceTempleData value = data as AllianceTempleData;
            if (value.GetOreLostSpeed() > 0)
            {
                if (value.AcOwnerAllianceID == PlayerData.inst.userData.allianceId)
                {
                    return State.SelfFight;
                }
                else
                {
                    return State.Fight;
                }
            }
            else
            {
                switch (value.State)
                {
                    case "unComplete":
                        return State.Uncompleted;
                    case "building":
                        return State.Constructing;
                    default:
                        break;
                }
            }
            return State.Constructed;
        }

        return State.NotConstruct;
    }

    //has attribute data
    public static long GetBuildingCurrentOre(object data)
    {
        if (data is AllianceFortressData)
        {
            AllianceFortressData value = data as AllianceFortressData;
            return value.AcOre;
        }
        else if (data is AllianceTempleData)
        {
            AllianceTempleData value = data as AllianceTempleData;
            return value.AcOre;
        }
        return 0;
    }

    //has attribute data
    public static long GetBuildingOreLostSpeed(object data)
    {
        if (data is AllianceFortressData)
        {
            AllianceFortressData value = data as AllianceFortressData;
            return value.GetOreLostSpeed();
        }
        else if (data is AllianceTempleData)
        {
            AllianceTempleData value = data as AllianceTempleData;
            return value.GetOreLostSpeed();
        }
        return 0;
    }
}
