using DB;

/// <summary>
/// What the wonder state popup shows of a site, from its record (Data: the wonder's, or a
/// tower's, which is a wonder record too): title, what its state means and the seconds until
/// that state changes. With no record, the texts are empty and the time 0.
/// </summary>
public abstract class StateUIBaseData
{
    public object Data;

    public abstract string Title { get; }

    public string Desc
    {
        get { return Record == null ? string.Empty : Utils.XLAT("throne_state_" + Record.State + "_description"); }
    }

    public long RemainTime
    {
        get { return Record == null ? 0 : Record.StateChangeTime - NetServerTime.inst.ServerTimestamp; }
    }

    protected WonderData Record
    {
        get { return Data as WonderData; }
    }
}
