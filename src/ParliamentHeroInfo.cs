using UnityEngine;

/// <summary>
/// A council hero: quality, shard item, its level benefit (one value per level, so the last
/// level is the cap), its star benefits and the set it belongs to.
/// </summary>
public class ParliamentHeroInfo
{
    private static readonly Color[] QualityColors =
    {
        ColorConstant.White, new Color(0.2f, 0.55f, 1f), new Color(0.7f, 0.3f, 0.95f), ColorConstant.Orange
    };

    public long internalId;
    public string Name;
    public int quality;
    public long chipItem;
    public long levelBenefit;
    public float[] levelBenefitValue;
    public long heroSuitGroup;
    public long[] AllStarBenefit;
    public int[] AllStarRequirement;
    public float[] AllStarBenefitValue;

    public Color QualityColor
    {
        get { return QualityColors[System.Math.Clamp(quality, 0, QualityColors.Length - 1)]; }
    }

    /// <summary>
    /// The level benefit's value at that level; 0 outside 1 to the cap.
    /// </summary>
    public float GetLevelBenefitByLevel(int level)
    {
        return level >= 1 && level <= levelBenefitValue.Length ? levelBenefitValue[level - 1] : 0f;
    }
}
