/// <summary>
/// A building of the player's city.
/// </summary>
public class CityManager_Building
{
    public int mLevel;
}
