using System.Collections.Generic;

/// <summary>
/// The marches the client knows, by march id.
/// </summary>
public class DBMarchTable : DBTable<MarchData>
{
    public DBMarchTable() : base("march_id")
    {
    }

    /// <summary>
    /// Every march of that user; nothing tells what the flag selects, so it is not used.
    /// </summary>
    public List<MarchData> GetMarchListByUserId(long uid, bool flag)
    {
        List<MarchData> marches = new List<MarchData>();
        foreach (MarchData march in Values)
        {
            if (march.uid == uid)
            {
                marches.Add(march);
            }
        }
        return marches;
    }
}
