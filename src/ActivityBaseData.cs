using System.Collections;

/// <summary>
/// An activity's data, decoded from the server's table: the time left and whether it is empty.
/// </summary>
public abstract class ActivityBaseData
{
    public abstract long RemainTime { get; }

    public abstract bool IsEmpty();

    public abstract void Decode(Hashtable source);
}
