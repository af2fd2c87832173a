/// <summary>
/// The map in view: CurrentKXY is the place it shows, its K the kingdom.
/// </summary>
public class PVPSystem_Map
{
    public Coordinate CurrentKXY;
}
