using System.Collections;
using DB;

/// <summary>
/// The player's state of an alliance gift: 1 unopened, 2 opened with a reward, 3 cleared; and
/// the reward found in it.
/// </summary>
public class UserAllianceGiftData : IDBRow
{
    public int giftId;
    public int status;
    public int rewardCount;
    public int rewardId;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "gift_id", ref giftId);
        DatabaseTools.UpdateData(data, "status", ref status);
        DatabaseTools.UpdateData(data, "reward_count", ref rewardCount);
        DatabaseTools.UpdateData(data, "reward_id", ref rewardId);
    }
}
