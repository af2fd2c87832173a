/// <summary>
/// A building of the player's city.
/// </summary>
public class CityManager_Building
{
    /// <summary>
    /// The stronghold's level, as the player's own city row gives it.
    /// </summary>
    public int mLevel
    {
        get
        {
            CityData city = PlayerData.inst.CityData;
            return city != null ? city.StrongholdLevel : 0;
        }
    }
}
