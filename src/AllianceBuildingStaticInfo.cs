/// <summary>
/// An alliance building: its name term and its building type.
/// </summary>
public class AllianceBuildingStaticInfo
{
	public int internalId;
	public string BuildName;
	public int type;
}
