/// <summary>
/// A map tile to go to: kingdom k, then x and y.
/// </summary>
public class LPTile
{
    public int k;
    public int x;
    public int y;
}
