using System.Collections;

namespace DB
{
    /// <summary>
    /// A building of an alliance in the alliance war (a fortress or its temple), with the ore it
    /// holds. State is "unComplete" or "building" until it is built; AcOwnerAllianceID is the
    /// alliance holding it.
    /// </summary>
    public abstract class AllianceWarBuildingData : IDBRow
    {
        public long allianceId;
        public long ConfigId;
        public Coordinate Location;
        public string State;
        public long AcOre;
        public long AcOwnerAllianceID;

        /// <summary>
        /// The ore carried off per robbing interval: the war's robbing rate of what it holds while
        /// another alliance holds it, else none.
        /// </summary>
        public long GetOreLostSpeed()
        {
            if (AcOwnerAllianceID == 0 || AcOwnerAllianceID == allianceId)
            {
                return 0;
            }
            return (long)(AcOre * AllianceWarPayload.Instance.OreRobbingRate);
        }

        public void Decode(Hashtable data)
        {
            long k = Location.K, x = Location.X, y = Location.Y;
            DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
            DatabaseTools.UpdateData(data, "k", ref k);
            DatabaseTools.UpdateData(data, "x", ref x);
            DatabaseTools.UpdateData(data, "y", ref y);
            Location = new Coordinate((int)k, (int)x, (int)y);
            DatabaseTools.UpdateData(data, "state", ref State);
            DatabaseTools.UpdateData(data, "ac_ore", ref AcOre);
            DatabaseTools.UpdateData(data, "ac_owner_alliance_id", ref AcOwnerAllianceID);
        }
    }
}
