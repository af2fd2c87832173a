/// <summary>
/// An alliance gift level and the gift points it takes in total.
/// </summary>
public class Gift_LevelInfo
{
	public int internalId;
	public int Level;
	public int Total_Gift_Value;
}
