/// <summary>
/// What stands on a map tile; 0 is a tile with none of these.
/// </summary>
public enum TileType
{
    Wonder = 1,
    WonderTower
}
