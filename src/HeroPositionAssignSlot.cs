/*
 * One row in the position dialog's hero list. It shows a legend card's icon, name, level, title
 * and stars, tinted by the hero's quality colour, and reports frame clicks through
 * OnHeroFramePressed. The dialog calls SetData, subscribes to the action, and calls RefreshUI on
 * every slot to move the highlight.
 */
using System;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UnityEngine;

public class HeroPositionAssignSlot : MonoBehaviour
{
    [SerializeField] private ParliamentHeroItem _parliamentHeroItem;
    [SerializeField] private UILabel _heroNameText;
    [SerializeField] private UILabel _heroLevelText;
    [SerializeField] private UILabel _heroTitleText;
    [SerializeField] private GameObject _highlightNode;
    [SerializeField] private UISprite _heroFrameSprite;
    [SerializeField] private ParliamentHeroStar _parliamentHeroStar;

    private LegendCardData _legendCardData;
    /// <summary>
    /// A public field, so the dialog can add and remove its handler. Invoked only with this slot's
    /// card.
    /// </summary>
    public Action<LegendCardData> OnHeroFramePressed;

    /// <summary>
    /// Returns 0 when no card is set. The dialog uses it to match slots to refreshed card data.
    /// </summary>
    public long LegendId
    {
        get
        {
            if (_legendCardData != null)
            {
                return _legendCardData.LegendId;
            }
            return 0;
        }
    }

    public void SetData(LegendCardData legendCardData)
    {
        _legendCardData = legendCardData;
        UpdateUI();
    }

    /// <summary>
    /// Clicks are ignored until SetData has provided a card.
    /// </summary>
    public void OnHeroFrameClicked()
    {
        if (_legendCardData == null)
        {
            return;
        }
        if (OnHeroFramePressed != null)
        {
            OnHeroFramePressed.Invoke(_legendCardData);
        }
    }

    /// <summary>
    /// The highlight shows only when this slot's card shares the given LegendId. The argument is
    /// dereferenced whenever this slot holds a card.
    /// </summary>
    public void RefreshUI(LegendCardData legendCardData)
    {
        NGUITools.SetActive(_highlightNode, _legendCardData != null && _legendCardData.LegendId == legendCardData.LegendId);
    }

    /// <summary>
    /// The icon is set even if the hero is missing from config. The labels, stars and frame colour
    /// change only when the hero is found, and otherwise keep their earlier values.
    /// </summary>
    private void UpdateUI()
    {
        if (_legendCardData == null)
        {
            return;
        }
        _parliamentHeroItem.SetData(_legendCardData, true);
        var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if (itemInfo != null)
        {
            _parliamentHeroItem.SetGrey(itemInfo.quality, false);
            _heroNameText.text = itemInfo.Name;
            _heroNameText.color = itemInfo.QualityColor;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", _legendCardData.Level.ToString());
            _heroLevelText.text = ScriptLocalization.GetWithPara("id_lv_num", para, true);
            _heroTitleText.text = HeroCardUtils.GetHeroTitle(_legendCardData.LegendId);

            _parliamentHeroStar.SetData(itemInfo, _legendCardData, false);

            _heroFrameSprite.color = itemInfo.QualityColor;
        }
    }
}
