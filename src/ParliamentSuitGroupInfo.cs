/// <summary>
/// A set of council heroes and its tiers: each tier's benefit and value, and how many appointed
/// members of how many stars it needs.
/// </summary>
public class ParliamentSuitGroupInfo
{
    public long internalId;
    public string Name;
    public long[] AllSuitBenefit;
    public float[] AllSuitBenefitValue;
    public int[] AllSuitRequirement;
    public int[] AllSuitStarRequirement;
}
