/*
 * Dialog for filling one council position. It lists the player's legend cards whose OriginPosition
 * matches the position passed in Parameter, lets the player pick one, and shows that card's level,
 * star and suit benefits in the left panel. The pick is held in _legendCardData. Slots report
 * clicks through OnHeroFramePressed, which moves the highlight and refreshes the buttons and the
 * left panel. Assign and dismiss go through HeroCardUtils, and their success callbacks refresh the
 * slots, buttons and benefits. Slots and benefit rows share one GameObjectPool, and OnHide returns
 * both to it.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;
using DB;

public class HeroPositionAssignDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        /// <summary>
        /// Position id. UpdatePanelInfo turns it into a string key for the DB_Parliament table.
        /// </summary>
        public int heroPosition;
    }

    [SerializeField] private UIScrollView _heroScrollView;
    [SerializeField] private UITable _heroTable;
    [SerializeField] private GameObject _heroItemPrefab;
    [SerializeField] private GameObject _heroItemRoot;
    [SerializeField] private GameObject _noHeroHintNode;
    [SerializeField] private UILabel _heroPositionName;
    [SerializeField] private UIButton _assignButton;
    [SerializeField] private UIButton _removeButton;
    [SerializeField] private UILabel _assignButtonText;
    [SerializeField] private HeroBookBenefitItem _benefitItemPrefab;
    [SerializeField] private UITable _heroBaseBenefitTable;
    [SerializeField] private UITable _heroStarBenefitTable;
    [SerializeField] private UITable _heroSuitBenefitTable;
    [SerializeField] private UITable _heroContentTable;
    [SerializeField] private UIScrollView _heroContentScrollView;
    [SerializeField] private UILabel _heroSuitName;
    [SerializeField] private GameObject _heroSuitNode;
    [SerializeField] private GameObject _heroSuitFrameNode;
    [SerializeField] private GameObject _heroBaseNode;
    [SerializeField] private GameObject _heroBaseFrame;
    [SerializeField] private GameObject _heroStarNode;
    [SerializeField] private GameObject _heroStarFrame;

    /// <summary>
    /// Keeps its previous value when OnShow receives no Parameter.
    /// </summary>
    private int _heroPosition;
    /// <summary>
    /// Selected card, or null when the list is empty. With null, UpdateLeftUI hides the left panel
    /// and UpdateAssignButtonStatus leaves the buttons as they were.
    /// </summary>
    private LegendCardData _legendCardData;
    /// <summary>
    /// Every benefit row handed out, including suit tier rows, so ClearBenefitData can return them
    /// all to the pool.
    /// </summary>
    private List<HeroBookBenefitItem> _itemBenefitList = new List<HeroBookBenefitItem>();
    /// <summary>
    /// Keys are list indices 0..n-1 assigned in UpdateUI. Key 0 is the card selected by default.
    /// </summary>
    private Dictionary<int, HeroPositionAssignSlot> _itemDict = new Dictionary<int, HeroPositionAssignSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    /// <summary>
    /// Used for the current level and for star tiers already reached; benefits not yet reached are
    /// grey.
    /// </summary>
    private Color _benefitActiveColor = new Color(0.21f, 0.67f, 0.12f);

    /// <summary>
    /// Order matters: UpdateUI picks the default selection, and UpdateLeftUI and
    /// UpdateAssignButtonStatus both read it.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _heroPosition = param.heroPosition;
        }
        UpdatePanelInfo();
        UpdateUI();
        UpdateLeftUI();
        UpdateAssignButtonStatus();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
        ClearBenefitData();
    }

    /// <summary>
    /// Sends the card's id together with its own position. On success it clears the new-card flag
    /// pref for that legend, plays a sound, refreshes and toasts. A failed reply changes nothing.
    /// </summary>
    public void OnAssignButtonClicked()
    {
        if (_legendCardData != null)
        {
            // The selection is kept for the reply, since OnHide clears _legendCardData.
            var legendCardData = _legendCardData;
            HeroCardUtils.AppointPosition(PlayerData.inst.uid, _legendCardData.LegendId, _legendCardData.OriginPosition, (ret, data) =>
            {
                if (ret)
                {
                    // Unity's overloaded equality treats a destroyed object as null, so the reply
                    // is dropped if the dialog was destroyed while the request was pending.
                    if (this == null)
                    {
                        return;
                    }
                    PlayerPrefsEx.SetInt("hero_card_is_new_" + legendCardData.LegendId.ToString(), 0);
                    AudioManager.Instance.StopAndPlaySound("sfx_city_hero_appoint");
                    UpdateHeroInfo();
                    UpdateAssignButtonStatus();
                    UpdateLeftUI();
                    Dictionary<string, string> para = new Dictionary<string, string>();
                    para.Add("0", legendCardData.HeroName);
                    var content = ScriptLocalization.GetWithPara("toast_hero_appoint_success", para, true);
                    UIManager.inst.toast.Show(content, null, 3.0f, true);
                }
            });
        }
    }

    /// <summary>
    /// Dismissal sends only the position. Unlike assign, it shows no toast.
    /// </summary>
    public void OnDismissButtonClicked()
    {
        if (_legendCardData != null)
        {
            HeroCardUtils.ResignPosition(PlayerData.inst.uid, _legendCardData.OriginPosition, (ret, data) =>
            {
                if (ret)
                {
                    if (this == null)
                    {
                        return;
                    }
                    AudioManager.Instance.StopAndPlaySound("sfx_city_hero_dismiss");
                    UpdateHeroInfo();
                    UpdateAssignButtonStatus();
                    UpdateLeftUI();
                }
            });
        }
    }

    /// <summary>
    /// Refreshes the existing slots in place from a fresh card list, matched by LegendId. The list
    /// is not rebuilt, so the selection and highlight stay. A slot whose card is no longer found
    /// keeps its old data.
    /// </summary>
    private void UpdateHeroInfo()
    {
        var legendCardList = DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
        if (legendCardList != null)
        {
            foreach (var kvp in _itemDict)
            {
                var data = legendCardList.Find(x => x.LegendId == kvp.Value.LegendId);
                if (data != null)
                {
                    kvp.Value.SetData(data);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds every slot. For example, if three cards have OriginPosition equal to _heroPosition,
    /// slots 0, 1 and 2 are created and card 0 is selected and highlighted. With no match, the hint
    /// shows, assign is disabled, and the selection stays null from ClearData.
    /// </summary>
    private void UpdateUI()
    {
        ClearData();
        NGUITools.SetActive(_noHeroHintNode, false);
        var legendCardList = DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
        if (legendCardList != null && legendCardList.Count > 0)
        {
            var legendCardListByPosition = legendCardList.FindAll(x => x.OriginPosition == _heroPosition);
            if (legendCardListByPosition != null && legendCardListByPosition.Count > 0)
            {
                for (int i = 0; i < legendCardListByPosition.Count; i++)
                {
                    var itemRenderer = CreateItemRenderer(legendCardListByPosition[i]);
                    _itemDict.Add(i, itemRenderer);
                }

                if (legendCardListByPosition.Count > 0 && _itemDict.ContainsKey(0))
                {
                    _legendCardData = legendCardListByPosition[0];
                    _itemDict[0].RefreshUI(_legendCardData);
                    _assignButton.isEnabled = true;
                }
            }
            else
            {
                NGUITools.SetActive(_noHeroHintNode, true);
                _assignButton.isEnabled = false;
            }
        }
        else
        {
            NGUITools.SetActive(_noHeroHintNode, true);
            _assignButton.isEnabled = false;
        }

        Reposition();
    }

    /// <summary>
    /// If the position is missing from the table, the label keeps whatever text it had.
    /// </summary>
    private void UpdatePanelInfo()
    {
        var parliamentInfo = ConfigManager.inst.DB_Parliament.Get(_heroPosition.ToString());
        if (parliamentInfo != null)
        {
            _heroPositionName.text = parliamentInfo.Name;
        }
    }

    private void ClearData()
    {
        foreach (var kvp in _itemDict)
        {
            kvp.Value.OnHeroFramePressed -= OnHeroFramePressed;
            var go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        // The pool is shared by the slots and the benefit rows; clearing it destroys only the
        // released slots, and the benefit rows in use stay until ClearBenefitData releases them.
        _itemPool.Clear();
        _legendCardData = null;
    }

    /// <summary>
    /// Lays the table out at once, scrolls back to the start, then deactivates and reactivates the
    /// scroll view object.
    /// </summary>
    private void Reposition()
    {
        _heroTable.repositionNow = true;
        _heroTable.Reposition();
        _heroScrollView.ResetPosition();
        _heroScrollView.gameObject.SetActive(false);
        _heroScrollView.gameObject.SetActive(true);
    }

    /// <summary>
    /// The pool is re-initialized with the slot prefab before each slot, because the benefit
    /// methods initialize the same pool with the benefit prefab.
    /// </summary>
    private HeroPositionAssignSlot CreateItemRenderer(LegendCardData legendCardData)
    {
        _itemPool.Initialize(_heroItemPrefab, _heroItemRoot);
        var go = _itemPool.AddChild(_heroTable.gameObject);
        go.transform.localScale = Vector3.one * 0.76f;
        go.SetActive(true);
        var itemRenderer = go.GetComponent<HeroPositionAssignSlot>();
        itemRenderer.SetData(legendCardData);
        // ClearData removes this handler, so slots back in the pool do not call into the dialog.
        itemRenderer.OnHeroFramePressed += OnHeroFramePressed;
        return itemRenderer;
    }

    /// <summary>
    /// Every slot is refreshed, so only the one whose LegendId matches keeps its highlight.
    /// </summary>
    private void OnHeroFramePressed(LegendCardData legendCardData)
    {
        foreach (var kvp in _itemDict)
        {
            kvp.Value.RefreshUI(legendCardData);
        }
        _legendCardData = legendCardData;
        UpdateAssignButtonStatus();
        UpdateLeftUI();
    }

    /// <summary>
    /// Six panel nodes follow whether a card is selected. Only with a selection are the rows
    /// rebuilt, in the order base, star, suit, before the outer table is laid out.
    /// </summary>
    private void UpdateLeftUI()
    {
        NGUITools.SetActive(_heroBaseNode, _legendCardData != null);
        NGUITools.SetActive(_heroBaseFrame, _legendCardData != null);
        NGUITools.SetActive(_heroStarNode, _legendCardData != null);
        NGUITools.SetActive(_heroStarFrame, _legendCardData != null);

        NGUITools.SetActive(_heroSuitNode, _legendCardData != null);
        NGUITools.SetActive(_heroSuitFrameNode, _legendCardData != null);

        if (_legendCardData == null)
        {
            return;
        }

        ClearBenefitData();
        UpdateHeroBaseBenefit();
        UpdateHeroStarBenefit();
        UpdateHeroSuitBenefit();
        _heroContentTable.Reposition();
        _heroContentScrollView.ResetPosition();
    }

    /// <summary>
    /// With Level 4 and not max level, it builds a green row for level 4 and a grey row for level
    /// 5. At max level only the green row exists. The last row's divider is hidden.
    /// </summary>
    private void UpdateHeroBaseBenefit()
    {
        HeroBookBenefitItem lastItem = null;
        var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if (itemInfo != null)
        {
            lastItem = CreateBenefitItem(_heroBaseBenefitTable.transform, Utils.XLAT("hero_group_benefit_current_level"),
                itemInfo.levelBenefit, itemInfo.GetLevelBenefitByLevel(_legendCardData.Level));
            lastItem.SetTextColor(_benefitActiveColor);

            if (!_legendCardData.IsMaxLevel)
            {
                lastItem = CreateBenefitItem(_heroBaseBenefitTable.transform, Utils.XLAT("hero_group_benefit_next_level"),
                    itemInfo.levelBenefit, itemInfo.GetLevelBenefitByLevel(_legendCardData.Level + 1));
                lastItem.SetTextColor(Color.grey);
            }
        }
        if (lastItem != null)
        {
            lastItem.SetLineEnabled(false);
        }
        _heroBaseBenefitTable.Reposition();
    }

    /// <summary>
    /// One row per star tier with a nonzero benefit id. With requirements 1, 3 and 5 and 3 current
    /// stars, the first two rows are green and the third is grey. AllStarRequirement and
    /// AllStarBenefitValue are read at the same index as AllStarBenefit.
    /// </summary>
    private void UpdateHeroStarBenefit()
    {
        HeroBookBenefitItem lastItem = null;
        var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        Dictionary<string, string> para = new Dictionary<string, string>();
        var currentStars = HeroCardUtils.GetCurrentStars(_legendCardData.LegendId);
        for (int i = 0; i < itemInfo.AllStarBenefit.Length; i++)
        {
            // The dictionary is reused across iterations, and Dictionary.Add throws on an existing
            // key, so the old entry is removed first.
            para.Remove("0");
            para.Add("0", itemInfo.AllStarRequirement[i].ToString());
            if (itemInfo.AllStarBenefit[i] != 0)
            {
                var benefitText = ScriptLocalization.GetWithPara("hero_star_level_num", para, true);
                lastItem = CreateBenefitItem(_heroStarBenefitTable.transform, benefitText, itemInfo.AllStarBenefit[i], itemInfo.AllStarBenefitValue[i]);
                if (currentStars >= itemInfo.AllStarRequirement[i])
                {
                    lastItem.SetTextColor(_benefitActiveColor);
                }
                else
                {
                    lastItem.SetTextColor(Color.grey);
                }
            }
        }
        if (lastItem != null)
        {
            lastItem.SetLineEnabled(false);
        }
        _heroStarBenefitTable.Reposition();
    }

    /// <summary>
    /// Lists each hero of the card's suit group, green when owned and assigned and grey otherwise.
    /// It then adds a header with the hero count and suit name. Last come tier rows for tiers whose
    /// count and star requirements are both positive. Without a suit group, both suit nodes are
    /// hidden.
    /// </summary>
    private void UpdateHeroSuitBenefit()
    {
        if (_legendCardData == null)
        {
            return;
        }

        var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if (itemInfo == null)
        {
            return;
        }

        var suitGroup = ConfigManager.inst.DB_ParliamentSuitGroup.Get(itemInfo.heroSuitGroup);
        if (suitGroup != null)
        {
            NGUITools.SetActive(_heroSuitNode, true);
            NGUITools.SetActive(_heroSuitFrameNode, true);

            var heroList = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit((int)suitGroup.internalId);
            for (int i = 0; i < heroList.Count; i++)
            {
                var heroItem = heroList[i];
                var legend = DBManager.inst.DB_LegendCard.Get(PlayerData.inst.uid, heroItem.internalId);
                HeroBookBenefitItem item = null;
                if (legend != null && legend.PositionAssigned)
                {
                    var formatTxt = ColorConstant.FormatWithColor(Utils.XLAT("parliament_hero_appointed", new object[2] { "0", heroItem.Name }), ColorConstant.Green);
                    item = CreateBenefitItem(_heroSuitBenefitTable.transform, formatTxt);
                    item.SetStar(heroItem, legend, false);
                }
                else
                {
                    var formatTxt = ColorConstant.FormatWithColor(Utils.XLAT("parliament_hero_not_appointed", new object[2] { "0", heroItem.Name }), ColorConstant.Grey);
                    item = CreateBenefitItem(_heroSuitBenefitTable.transform, formatTxt);
                    item.SetStar(heroItem, legend, false);
                }

                if (null != item)
                {
                    // Here only the last hero row keeps its divider, which separates the hero list
                    // from the header row below.
                    item.SetLineEnabled(i == heroList.Count - 1);
                }
            }

            var suitTxt = Utils.XLAT("hero_appoint_num_group_benefitshero_appoint_num_group_benefits", new object[4] { "0", heroList.Count.ToString(), "1", "[FD8900FF]" + suitGroup.Name + "[-]" });
            var suitItem = CreateBenefitItem(_heroSuitBenefitTable.transform, suitTxt);
            suitItem.SetLineEnabled(true);

            var level = 0;
            for (int i = 0; i < suitGroup.AllSuitBenefit.Length; i++)
            {
                var benefitRequire = suitGroup.AllSuitRequirement[i];
                var benefitStarRequire = suitGroup.AllSuitStarRequirement[i];
                if (benefitRequire > 0 && benefitStarRequire > 0)
                {
                    // Tier rows skip CreateBenefitItem and are filled by HeroCardUtils, but are
                    // still recorded in _itemBenefitList so ClearBenefitData releases them.
                    _itemPool.Initialize(_benefitItemPrefab.gameObject, _heroSuitBenefitTable.gameObject);
                    var go = _itemPool.AddChild(_heroSuitBenefitTable.gameObject);
                    go.SetActive(true);
                    var item = go.GetComponent<HeroBookBenefitItem>();
                    _itemBenefitList.Add(item);
                    HeroCardUtils.InitSuitBenefitItem(item, i, suitGroup, false);
                    if (HeroCardUtils.IsBenefitActivated(i, suitGroup))
                    {
                        // Level is the highest activated tier index plus one, not a count. If
                        // tiers 0 and 1 are active and tier 2 is not, level is 2 and the title
                        // shows the suit name with 2.
                        level = i + 1;
                    }
                }
            }

            _heroSuitBenefitTable.Reposition();

            if (level > 0)
            {
                _heroSuitName.text = Utils.XLAT("parliament_hero_suit_level_", new object[4] { "0", suitGroup.Name, "1", level.ToString() });
            }
            else
            {
                _heroSuitName.text = suitGroup.Name;
            }
        }
        else
        {
            NGUITools.SetActive(_heroSuitNode, false);
            NGUITools.SetActive(_heroSuitFrameNode, false);
        }
    }

    private void ClearBenefitData()
    {
        for (int i = 0; i < _itemBenefitList.Count; i++)
        {
            var go = _itemBenefitList[i].gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemBenefitList.Clear();
        _itemPool.Clear();
    }

    /// <summary>
    /// The label resets to appoint first. With no selection, visibility is left unchanged. An
    /// assigned card shows only dismiss. An unassigned card shows assign, labelled replace when
    /// another card already holds the position.
    /// </summary>
    private void UpdateAssignButtonStatus()
    {
        _assignButtonText.text = Utils.XLAT("hero_council_position_appoint");
        if (_legendCardData == null)
        {
            return;
        }
        NGUITools.SetActive(_assignButton.gameObject, !_legendCardData.PositionAssigned);
        NGUITools.SetActive(_removeButton.gameObject, _legendCardData.PositionAssigned);
        if (!_legendCardData.PositionAssigned)
        {
            _assignButtonText.text = HasPositionAssigned(_legendCardData.OriginPosition) ? 
                Utils.XLAT("hero_council_position_replace") : Utils.XLAT("hero_council_position_appoint");
        }
    }

    /// <summary>
    /// True when any of the player's cards with this OriginPosition has PositionAssigned set.
    /// </summary>
    private bool HasPositionAssigned(int position)
    {
        var legendCardList = DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
        if (legendCardList != null)
        {
            return legendCardList.Find(x => x.OriginPosition == position && x.PositionAssigned) != null;
        }
        return false;
    }

    /// <summary>
    /// A benefit id missing from DB_Properties shows the name "unknow" and the raw
    /// value.ToString(). A null or empty prefix drops the leading word.
    /// </summary>
    private HeroBookBenefitItem CreateBenefitItem(Transform parent, string prefix, long benefitId, float value)
    {
        _itemPool.Initialize(_benefitItemPrefab.gameObject, parent.gameObject);
        var go = _itemPool.AddChild(parent.gameObject);
        go.SetActive(true);
        var item = go.GetComponent<HeroBookBenefitItem>();
        _itemBenefitList.Add(item);
        var benefitInfo = ConfigManager.inst.DB_Properties[benefitId];
        string benefitName = benefitInfo != null ? benefitInfo.Name : "unknow";
        string benefitValue = benefitInfo != null ? benefitInfo.ConvertToDisplayString(value, false, true) : value.ToString();
        if (string.IsNullOrEmpty(prefix))
        {
            item.SetData(string.Format("{0} {1}", benefitName, benefitValue));
        }
        else
        {
            item.SetData(string.Format("{0} {1} {2}", prefix, benefitName, benefitValue));
        }
        return item;
    }

    /// <summary>
    /// Text-only row, always reset to white. Callers that colour text embed the colour in the
    /// content string.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(Transform parent, string content)
    {
        _itemPool.Initialize(_benefitItemPrefab.gameObject, parent.gameObject);
        var go = _itemPool.AddChild(parent.gameObject);
        go.SetActive(true);
        var item = go.GetComponent<HeroBookBenefitItem>();
        _itemBenefitList.Add(item);
        item.SetData(content);
        item.SetTextColor(ColorConstant.White);
        return item;
    }

    /// <summary>
    /// Opens the suit info popup for the selected card. Without a selection it does nothing.
    /// </summary>
    public void OnButtonInfoClicked()
    {
        if (_legendCardData != null)
        {
            UIManager.inst.OpenPopup("HeroCard/HeroCardSuitInfoPopup", new HeroCardSuitInfoPopup.Parameter() { legendCardInternalId = _legendCardData.LegendId });
        }
    }
}
