using System;
using System.Collections;
using DB;

/// <summary>
/// A march on the world map (DB table "march", keyed by march_id): whose it is, its type, where
/// it goes, for which alliance, and whether the dragon marches along.
/// </summary>
public class MarchData : IDBRow
{
    /// <summary>
    /// The march types the client tells apart; any other type reads as 0.
    /// </summary>
    public enum MarchType
    {
        wonder_reinforce = 1
    }

    public long uid;
    public MarchType type;
    public bool withDragon;
    public Coordinate targetLocation;
    public long ownerAllianceId;

    public void Decode(Hashtable data)
    {
        string typeName = null;
        long k = targetLocation.K, x = targetLocation.X, y = targetLocation.Y;
        DatabaseTools.UpdateData(data, "uid", ref uid);
        if (DatabaseTools.UpdateData(data, "type", ref typeName))
        {
            Enum.TryParse(typeName, out type);
        }
        DatabaseTools.UpdateData(data, "with_dragon", ref withDragon);
        DatabaseTools.UpdateData(data, "target_k", ref k);
        DatabaseTools.UpdateData(data, "target_x", ref x);
        DatabaseTools.UpdateData(data, "target_y", ref y);
        targetLocation = new Coordinate((int)k, (int)x, (int)y);
        DatabaseTools.UpdateData(data, "owner_alliance_id", ref ownerAllianceId);
    }
}
