using System.Collections;

namespace DB
{
    /// <summary>
    /// A fortress of an alliance in the alliance war, with the ore it holds.
    /// </summary>
    public class AllianceFortressData : IDBRow
    {
        public long allianceId;
        public long AcOre;

        public void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            DatabaseTools.UpdateData(data, "ac_ore", ref AcOre);
        }
    }
}
