using I2.Loc;

/// <summary>
/// An item's static data.
/// </summary>
public class ItemStaticInfo
{
	public int internalId;
	public string ID;
	public string Loc_Name_Id;

	public string LocName {
		get { return ScriptLocalization.Get (Loc_Name_Id, true); }
	}
}
