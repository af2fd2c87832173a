/// <summary>
/// A trial battle's monster: not reached yet, the one to fight, or beaten.
/// </summary>
public enum MerlinMonsterStatus
{
    locked,
    can_attack,
    defeated
}
