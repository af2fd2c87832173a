using System.Collections;
using DB;

/// <summary>
/// A gift of the player's alliance: its type and when it expires.
/// </summary>
public class AllianceGiftData : IDBRow
{
    public int giftId;
    public int typeId;
    public int expire;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "gift_id", ref giftId);
        DatabaseTools.UpdateData(data, "type_id", ref typeId);
        DatabaseTools.UpdateData(data, "expire", ref expire);
    }
}
