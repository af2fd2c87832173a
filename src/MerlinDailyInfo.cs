using UnityEngine;


// Weekly Infos
public class MerlinDailyInfo
{
    // Local infos
    public int day;
    public long number;
    /// <summary>
    /// This field is declared as a long.
    /// </summary>
    public long rewardable;

    // Record target groupId
    public long groupId;

    // Rank
    public long rank = -1;    // -1 is invalid
}
