/// <summary>
/// World map rules.
/// </summary>
public static class MapUtils
{
    /// <summary>
    /// Pit (arena) worlds are numbered from here up, above every kingdom.
    /// </summary>
    private const int PitWorldIdStart = 10000;

    public static bool IsPitWorld(int kingdomId)
    {
        return kingdomId >= PitWorldIdStart;
    }
}
