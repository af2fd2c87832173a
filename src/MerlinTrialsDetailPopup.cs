/*
 * Popup listing the stat benefits tied to each day's trial group, paged left and right over the
 * helper's daily list. OnOpen starts at the given index and requests benefits. The reply is parsed
 * into a cache keyed by group internal id, and then the page is drawn. Moving to a page reuses
 * cached benefits for its group and requests them only when missing. Benefit rows come from a pool
 * seeded with the template and go back to it before each redraw. OnClose clears the pool and
 * deletes any effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class MerlinTrialsDetailPopup : UI.Popup
{
    public UILabel _trialName;
    public UILabel _day;
    public UILabel _tip;
    public UITexture _texture;
    public UISprite _backgroundColor;
    public GameObject _scrollRoot;
    public UITable _table;
    public GameObject _template;        // "ability" object's template
    public GameObject _tableTitle;
    public GameObject _noBenefits;
    public GameObject _larrow;
    public GameObject _rarrow;

    /// <summary>
    /// Effect over the image, present only when the viewed day is the current day; it is replaced
    /// on each redraw.
    /// </summary>
    SimpleVfx _vfx;
    /// <summary>
    /// Index into the helper's daily list for the page shown; the move methods keep it within 0 to
    /// Count - 1.
    /// </summary>
    private int mCurrentIndex;
    private readonly GameObjectPool _pool = new GameObjectPool();
    private List<GameObject> _items = new List<GameObject>();
    /// <summary>
    /// Cache mapping group internal id to full property id to value. An entry that is present but
    /// empty means the group was parsed and had no non-zero benefits.
    /// </summary>
    private readonly Dictionary<long, Dictionary<string, double>> _benefitsMap = new Dictionary<long, Dictionary<string, double>>();

    public class Parameter : PopupParameter
    {
        public int index;
    }

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        _template.SetActive(false);
        _tableTitle.SetActive(false);
        _pool.Initialize(_template, gameObject);

        // Cast directly, so the popup must be opened with a Parameter. The first page is drawn
        // only when the request callback runs.
        mCurrentIndex = ((Parameter)orgParam).index;
        MerlinTrialsHelper.inst.RequestBenefits(MerlinTrialsHelper.inst._dailyInfos[mCurrentIndex].day, mCurrentIndex, OnRequestCallback);
    }

    /// <summary>
    /// Parses the reply, then draws whichever page is current when the reply arrives, not
    /// necessarily the page the request was made for.
    /// </summary>
    void OnRequestCallback(object data)
    {
        Hashtable ht = data as Hashtable;
        ParseData(ht);
        UpdatePage(mCurrentIndex);
    }

    /// <summary>
    /// Each known section key in the reply maps to a group config found by a fixed name. Every
    /// section present is parsed under that group's internal id, and absent sections leave the
    /// cache as it was.
    /// </summary>
    void ParseData(Hashtable ht)
    {
        if (ht.ContainsKey("dragon"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_dragon");
            var dragonHT = ht["dragon"] as Hashtable;
            ParseDataSingle(dragonHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("equipment"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_equipment");
            var equipmentHT = ht["equipment"] as Hashtable;
            ParseDataSingle(equipmentHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("gemstone"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_gemstone");
            var gemstoneHT = ht["gemstone"] as Hashtable;
            ParseDataSingle(gemstoneHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("technology"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_technology");
            var technologyHT = ht["technology"] as Hashtable;
            ParseDataSingle(technologyHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("construction"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_construction");
            var constructionHT = ht["construction"] as Hashtable;
            ParseDataSingle(constructionHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("equip_gem"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_equip_gem");
            var equipGemHT = ht["equip_gem"] as Hashtable;
            ParseDataSingle(equipGemHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("parliament_hero"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_parliament_hero");
            var parliamentHeroHT = ht["parliament_hero"] as Hashtable;
            ParseDataSingle(parliamentHeroHT, groupInfo.internalId);
        }
        if (ht.ContainsKey("avalon_artifact"))
        {
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get("merlin_trial_avalon_artifact");
            var avalonArtifactHT = ht["avalon_artifact"] as Hashtable;
            ParseDataSingle(avalonArtifactHT, groupInfo.internalId);
        }
    }

    /// <summary>
    /// Resets or creates the group's entry first, so even a null section marks the group as loaded
    /// with no benefits. Empty keys, values that are zero or not numeric strings, and short keys
    /// with no full property id are all skipped. For example, "0.05" under a known short key is
    /// stored as 0.05 under its full id, while "0" is dropped.
    /// </summary>
    void ParseDataSingle(Hashtable ht, long groupId)
    {
        if (_benefitsMap.ContainsKey(groupId))
        {
            _benefitsMap[groupId].Clear();
        }
        else
        {
            _benefitsMap.Add(groupId, new Dictionary<string, double>());
        }

        if (ht == null)
        {
            return;
        }
        foreach (var key in ht.Keys)
        {
            string benefitId = key as string;
            if (benefitId.Equals(string.Empty))
            {
                continue;
            }
            double v;
            // Values must arrive as strings; any other type fails the as-cast, so TryParse gets
            // null and the entry is skipped.
            if (double.TryParse(ht[benefitId] as string, out v) && Math.Abs(v) > Double.Epsilon)
            {
                var fullBenefitId = ConfigManager.inst.DB_Properties.GetIDByShortKey(benefitId);
                if (fullBenefitId.Equals(string.Empty))
                {
                    continue;
                }
                _benefitsMap[groupId].Add(fullBenefitId, v);
            }
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        _pool.Clear();
        if (_vfx != null)
        {
            VfxManager.Instance.Delete(_vfx);
            _vfx = null;
        }
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(this.ID);
    }

    public void OnLeftClick()
    {
        MoveToPrevious();
    }

    public void OnRightClick()
    {
        MoveToNext();
    }

    /// <summary>
    /// Requests benefits only when this page's group has no cache entry; otherwise it draws from
    /// the cache at once.
    /// </summary>
    void TryMoveToPage(int index)
    {
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[index].groupId);
        if (!_benefitsMap.ContainsKey(groupInfo.internalId))
        {
            MerlinTrialsHelper.inst.RequestBenefits(MerlinTrialsHelper.inst._dailyInfos[index].day, index, OnRequestCallback);
        }
        else
        {
            UpdatePage(index);
        }
    }

    /// <summary>
    /// The right arrow hides on the last page and the left arrow on the first; with 7 days, index 6
    /// hides the right arrow and index 0 hides the left.
    /// </summary>
    void UpdatePage(int index)
    {
        _rarrow.SetActive(index != MerlinTrialsHelper.inst._dailyInfos.Count - 1);
        _larrow.SetActive(index != 0);
        RecycleItems();
        UpdateUI();
    }

    /// <summary>
    /// Stops at the last index, so mCurrentIndex never goes past Count - 1.
    /// </summary>
    void MoveToNext()
    {
        if (mCurrentIndex >= MerlinTrialsHelper.inst._dailyInfos.Count - 1)
        {
            return;
        }
        ++mCurrentIndex;

        TryMoveToPage(mCurrentIndex);
    }

    void MoveToPrevious()
    {
        if (mCurrentIndex <= 0)
        {
            return;
        }
        --mCurrentIndex;

        TryMoveToPage(mCurrentIndex);
    }

    void UpdateUI()
    {
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[mCurrentIndex].groupId);
        if (groupInfo == null)
        {
            return;
        }
        _trialName.text = groupInfo.LocName;
        _day.text = MerlinTrialsHelper.inst.GetDayString(MerlinTrialsHelper.inst._dailyInfos[mCurrentIndex].day);
        // The status text and the effect below both depend on whether this page's day equals the
        // helper's current day.
        _tip.text = MerlinTrialsHelper.inst._dailyInfos[mCurrentIndex].day == MerlinTrialsHelper.inst.Day ? Utils.XLAT("trial_active_status") : Utils.XLAT("trial_inactive_status");
        BuilderFactory.Instance.HandyBuild(_texture, groupInfo.ImagePath, null);

        Color color;
        ColorUtility.TryParseHtmlString(groupInfo.backgroundColor, out color);
        _backgroundColor.color = color;

        // The previous page's effect is stopped and deleted before a new one may be created, so at
        // most one exists at a time.
        if (_vfx != null)
        {
            _vfx.Stop();
            VfxManager.Instance.Delete(_vfx);
            _vfx = null;
        }
        if (MerlinTrialsHelper.inst._dailyInfos[mCurrentIndex].day == MerlinTrialsHelper.inst.Day)
        {
            _vfx = VfxManager.Instance.Create(groupInfo.DetailEffectPath) as SimpleVfx;
            if (_vfx != null)
            {
                _vfx.offset.x = 0f;
                NGUITools.SetLayer(_vfx.gameObject, LayerMask.NameToLayer("Overlay"));
                _vfx.Play(_texture.transform);
            }
        }

        UpdateBenefits();
    }

    /// <summary>
    /// Shows the no-benefits panel when the group has no cache entry or an empty one. Otherwise it
    /// adds a title row, then one pooled row per benefit with its formatted value and name, and
    /// repositions the table.
    /// </summary>
    void UpdateBenefits()
    {
        RecycleItems();
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[mCurrentIndex].groupId);
        if (!_benefitsMap.ContainsKey(groupInfo.internalId))
        {
            _scrollRoot.SetActive(false);
            _noBenefits.SetActive(true);
            return;
        }
        var benefitMap = _benefitsMap[groupInfo.internalId];
        if (benefitMap.Count == 0)
        {
            _scrollRoot.SetActive(false);
            _noBenefits.SetActive(true);
            return;
        }
        _scrollRoot.SetActive(true);
        _noBenefits.SetActive(false);
        var list = new List<string>();

        var en = benefitMap.GetEnumerator();
        while (en.MoveNext())
        {
            list.Add(en.Current.Key);
        }

        // Sorted ascending by the property table's Priority; for example, priorities 3 and 1 put
        // the priority-1 benefit first.
        list.Sort((string x, string y) =>
        {
            var a = ConfigManager.inst.DB_Properties[x];
            var b = ConfigManager.inst.DB_Properties[y];
            return a.Priority.CompareTo(b.Priority);
        });

        // The title row is added directly rather than from the pool, so it is not tracked in
        // _items.
        GameObject title = NGUITools.AddChild(_table.gameObject, _tableTitle.gameObject);
        title.SetActive(true);
        title.GetComponentInChildren<UILabel>().text = Utils.XLAT("lord_details_military_subtitle");

        for (int i = 0, count = list.Count; i < count; ++i)
        {
            GameObject ability = _pool.AddChild(_table.gameObject);
            ability.SetActive(true);
            _items.Add(ability);

            var id = list[i];
            var def = ConfigManager.inst.DB_Properties[id];
            var value = benefitMap[id];

            // Value
            var valueLabel = ability.transform.FindChild("valueLabel").GetComponent<UILabel>();
            valueLabel.text = Utils.GetBenefitValueString(def.Format, value);

            // Name
            var nameLabel = ability.transform.FindChild("nameLabel").GetComponent<UILabel>();
            nameLabel.text = def.Name;
        }
        _table.Reposition();
    }

    /// <summary>
    /// Returns every tracked row to the pool, then empties the list and clears the table.
    /// </summary>
    private void RecycleItems()
    {
        for (int i = 0, count = _items.Count; i < count; ++i)
        {
            _pool.Release(_items[i]);
        }
        _items.Clear();
        _table.ClearTable();
    }
}
