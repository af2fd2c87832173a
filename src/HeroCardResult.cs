/*
 * Builds the display for one recruit result under m_CardFront, choosing a hero card prefab or a
 * lucky-draw item prefab by the payload's type string and filling it from the config tables.
 * SetData is the entry point. It calls Reset first, so only one spawned card lives under the front
 * at a time. For quality-3 heroes it also restarts the particle effect. GetHeroInfo reads the
 * stored payload afterwards, so it depends on SetData having run.
 */
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class HeroCardResult : MonoBehaviour
{
    public const string LUCKY_DRAW_PATH = "Prefab/UI/Common/HeroLuckyDraw";
    public const string CARD_PATH = "Prefab/UI/Common/ParliamentHeroCard";

    public GameObject m_CardFront;
    public ParticleSystem m_ParticleSystem;
    /// <summary>
    /// The card object currently shown. This component creates it and destroys it in Reset.
    /// </summary>
    private GameObject m_HeroCard;
    private HeroRecruitPayloadData m_HeroPayload;

    /// <summary>
    /// Clear before Play restarts the effect from empty, so particles from an earlier result do not
    /// linger. Passing true also plays child systems.
    /// </summary>
    private void PlayVFX()
    {
        if (m_ParticleSystem)
        {
            m_ParticleSystem.Clear();
            m_ParticleSystem.Play(true);
        }
    }

    public void SetData(HeroRecruitPayloadData heroPayload)
    {
        // Destroying the old card first means repeated calls replace the card instead of stacking
        // copies under the front.
        Reset();
        m_HeroPayload = heroPayload;
        // A duplicate hero is converted into shards. The shard card is shown and a toast names the
        // hero, the shard item and the count. Without both in the tables, no toast is shown.
        if (m_HeroPayload.type == "hero_to_chip")
        {
            m_HeroCard = CreateParliamentHeroCard();
            var component = m_HeroCard.GetComponent<ParliamentHeroCard>();
            var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(m_HeroPayload.hero_id);
            component.SetFragmentData(itemInfo, m_HeroPayload.num);
            var chipItemInfo = itemInfo != null ? ConfigManager.inst.DB_Items.GetItem(itemInfo.chipItem) : null;

            if (chipItemInfo != null)
            {
                var para = new System.Collections.Generic.Dictionary<string, string>();
                para["0"] = itemInfo.Name;
                para["1"] = chipItemInfo.LocName;
                para["2"] = m_HeroPayload.num.ToString();
                var content = ScriptLocalization.GetWithPara("toast_hero_summon_duplicate_description", para, true);
                UIManager.inst.toast.Show(content, null, 3f, false);
            }

            // Only quality 3 plays the effect. A hero missing from the table still gets a card but
            // no effect.
            if (itemInfo != null && itemInfo.quality == 3)
            {
                PlayVFX();
            }
        }
        else if (m_HeroPayload.type == "chip")
        {
            m_HeroCard = CreateParliamentHeroCard();
            var component = m_HeroCard.GetComponent<ParliamentHeroCard>();
            var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(m_HeroPayload.hero_id);
            component.SetFragmentData(itemInfo, m_HeroPayload.num);

            if (itemInfo != null && itemInfo.quality == 3)
            {
                PlayVFX();
            }
        }
        else if (m_HeroPayload.type == "hero")
        {
            // A new hero uses SetData for the full card instead of the fragment view.
            m_HeroCard = CreateParliamentHeroCard();
            var component = m_HeroCard.GetComponent<ParliamentHeroCard>();
            var itemInfo = ConfigManager.inst.DB_ParliamentHero.Get(m_HeroPayload.hero_id);
            component.SetData(itemInfo);

            if (itemInfo != null && itemInfo.quality == 3)
            {
                PlayVFX();
            }
        }
        else if (m_HeroPayload.type == "item")
        {
            m_HeroCard = CreateHeroLuckyDraw();
            var component = m_HeroCard.GetComponent<ParliamentHeroLuckyDraw>();
            var itemInfo = ConfigManager.inst.DB_Items.GetItem(m_HeroPayload.item_id);
            component.SetData(itemInfo, m_HeroPayload.num);
        }
    }

    /// <summary>
    /// Looks the hero up again on each call, so it reads m_HeroPayload and needs SetData to have
    /// stored one.
    /// </summary>
    public ParliamentHeroInfo GetHeroInfo()
    {
        return ConfigManager.inst.DB_ParliamentHero.Get(m_HeroPayload.hero_id);
    }

    public void Reset()
    {
        if (m_HeroCard)
        {
            Destroy(m_HeroCard);
            m_HeroCard = null;
        }
    }

    private GameObject CreateHeroLuckyDraw()
    {
        // The prefab is loaded, copied and then released, and the copy is parented at zero offset
        // and unit scale so it sits exactly at the card front.
        var card = (GameObject)Instantiate(AssetManager.Instance.Load(LUCKY_DRAW_PATH));
        AssetManager.Instance.UnLoadAsset(LUCKY_DRAW_PATH);
        card.transform.SetParent(m_CardFront.transform);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.SetActive(true);

        return card;
    }

    private GameObject CreateParliamentHeroCard()
    {
        var card = (GameObject)Instantiate(AssetManager.Instance.Load(CARD_PATH));
        AssetManager.Instance.UnLoadAsset(CARD_PATH);
        card.transform.SetParent(m_CardFront.transform);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.SetActive(true);

        return card;
    }
}
