/// <summary>
/// The world map system; Map is the map in view.
/// </summary>
public class PVPSystem
{
    public static PVPSystem Instance { get; } = new PVPSystem();

    public PVPSystem_Map Map = new PVPSystem_Map();
}
