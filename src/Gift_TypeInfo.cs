/// <summary>
/// A kind of alliance gift and the gift points it brings.
/// </summary>
public class Gift_TypeInfo
{
	public int internalId;
	public string ID;
	public int Gift_Points;
}
