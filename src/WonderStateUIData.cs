/// <summary>
/// The wonder's state, titled as the throne.
/// </summary>
public class WonderStateUIData : StateUIBaseData
{
    public override string Title
    {
        get { return Record == null ? string.Empty : Utils.XLAT("throne_name"); }
    }
}
