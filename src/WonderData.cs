using System.Collections;

namespace DB
{
    /// <summary>
    /// A kingdom's wonder (DB table "wonder", keyed by world_id): its state and when that state
    /// changes, the owning alliance and since when it holds it, and the player's troop there.
    /// </summary>
    public class WonderData : IDBRow
    {
        public long WorldId;
        public string State;
        public long StateChangeTime;
        public long OWNER_ALLIANCE_ID;
        public long HoldStartTime;
        public long MyTroopId;

        public virtual void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "world_id", ref WorldId);
            DatabaseTools.UpdateData(data, "state", ref State);
            DatabaseTools.UpdateData(data, "state_change_time", ref StateChangeTime);
            DatabaseTools.UpdateData(data, "owner_alliance_id", ref OWNER_ALLIANCE_ID);
            DatabaseTools.UpdateData(data, "hold_start_time", ref HoldStartTime);
            DatabaseTools.UpdateData(data, "my_troop_id", ref MyTroopId);
        }
    }
}
