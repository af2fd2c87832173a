using System;
using System.Collections.Generic;

/// <summary>
/// Council hero helpers: the player's hero cards, appointing and dismissing, and the set tiers.
/// </summary>
public static class HeroCardUtils
{
    public const string AppointAction = "Legend:appointPosition";
    public const string ResignAction = "Legend:resignPosition";

    /// <summary>
    /// The name of the post the player's hero comes from; empty when the player has no such card.
    /// </summary>
    public static string GetHeroTitle(long legendId)
    {
        LegendCardData card = DBManager.inst.DB_LegendCard.Get(PlayerData.inst.uid, legendId);
        ParliamentInfo post = card != null ? ConfigManager.inst.DB_Parliament.Get(card.OriginPosition.ToString()) : null;
        return post != null ? post.Name : "";
    }

    public static int GetCurrentStars(long legendId)
    {
        LegendCardData card = DBManager.inst.DB_LegendCard.Get(PlayerData.inst.uid, legendId);
        return card != null ? card.Star : 0;
    }

    /// <summary>
    /// The reply's payload carries the cards that changed (the hero, and one dismissed from the post).
    /// </summary>
    public static void AppointPosition(long uid, long legendId, int position, Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction(AppointAction).SendRequest(Utils.Hash("uid", uid, "legend_id", legendId, "position", position), callback);
    }

    public static void ResignPosition(long uid, int position, Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction(ResignAction).SendRequest(Utils.Hash("uid", uid, "position", position), callback);
    }

    /// <summary>
    /// Shows the set's tier: members and stars needed, then its benefit; green once it is active.
    /// The line shows when lineEnabled.
    /// </summary>
    public static void InitSuitBenefitItem(HeroBookBenefitItem item, int index, ParliamentSuitGroupInfo suitGroup, bool lineEnabled)
    {
        PropertyDefinition benefit = ConfigManager.inst.DB_Properties[suitGroup.AllSuitBenefit[index]];
        float value = suitGroup.AllSuitBenefitValue[index];
        item.SetData(string.Format("{0} x {1}: {2} {3}", suitGroup.AllSuitRequirement[index],
            Utils.XLAT("hero_star_level_num", "0", suitGroup.AllSuitStarRequirement[index]),
            benefit != null ? benefit.Name : "", benefit != null ? benefit.ConvertToDisplayString(value, false, true) : value.ToString()));
        item.SetTextColor(IsBenefitActivated(index, suitGroup) ? ColorConstant.Green : ColorConstant.Grey);
        item.SetLineEnabled(lineEnabled);
    }

    /// <summary>
    /// A tier is active when enough of the set's members hold their post with enough stars.
    /// </summary>
    public static bool IsBenefitActivated(int index, ParliamentSuitGroupInfo suitGroup)
    {
        int count = 0;
        List<ParliamentHeroInfo> heroes = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit((int)suitGroup.internalId);
        foreach (ParliamentHeroInfo hero in heroes)
        {
            LegendCardData card = DBManager.inst.DB_LegendCard.Get(PlayerData.inst.uid, hero.internalId);
            if (card != null && card.PositionAssigned && card.Star >= suitGroup.AllSuitStarRequirement[index])
            {
                count++;
            }
        }
        return count >= suitGroup.AllSuitRequirement[index];
    }
}
