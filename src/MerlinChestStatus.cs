/// <summary>
/// A trial battle's chest: not yet earned, ready to claim, or claimed.
/// </summary>
public enum MerlinChestStatus
{
    not_ready,
    can_claim,
    claimed
}
