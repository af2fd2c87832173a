using System.Collections;
using DB;

/// <summary>
/// The city row of a player: where the city stands and its stronghold's level.
/// </summary>
public class CityData : IDBRow
{
    public Coordinate Location;
    public int StrongholdLevel;

    public void Decode(Hashtable data)
    {
        long k = Location.K, x = Location.X, y = Location.Y;
        DatabaseTools.UpdateData(data, "k", ref k);
        DatabaseTools.UpdateData(data, "x", ref x);
        DatabaseTools.UpdateData(data, "y", ref y);
        Location = new Coordinate((int)k, (int)x, (int)y);
        DatabaseTools.UpdateData(data, "stronghold_level", ref StrongholdLevel);
    }
}
