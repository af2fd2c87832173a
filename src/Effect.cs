/// <summary>
/// One benefit granted by a buff, an equipment set or a skill, under a condition.
/// </summary>
public class Effect
{
    public enum SourceType
    {
        Buff,
        Set,
        Skill
    }

    public enum ConditionType
    {
        all
    }

    public int BenefitId;
    public float Value;
    public SourceType Source;
    public int SourceId;
    public int SourceLevel;
    public ConditionType Condition;

    public Effect(int benefitId, float value, SourceType sourceType, int sourceId, int sourceLevel, ConditionType condition)
    {
        BenefitId = benefitId;
        Value = value;
        Source = sourceType;
        SourceId = sourceId;
        SourceLevel = sourceLevel;
        Condition = condition;
    }
}
