/// <summary>
/// The player's city: the stronghold building and its level.
/// </summary>
public class CityManager
{
    public static CityManager inst = new CityManager();

    public CityManager_Building mStronghold = new CityManager_Building();
}
