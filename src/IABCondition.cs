/// <summary>
/// A condition of an A/B test case, parsed from its config value.
/// </summary>
public interface IABCondition
{
    void Parse(object source);
}
