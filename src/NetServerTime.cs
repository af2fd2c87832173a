using UnityEngine;

/// <summary>
/// Server time: that of the last reply plus the engine time that has passed since.
/// </summary>
public class NetServerTime
{
    public static NetServerTime inst = new NetServerTime();

    private long serverTime;
    private float engineTimeAtReply;

    public int ServerTimestamp
    {
        get { return (int)(serverTime + (long)(Time.time - engineTimeAtReply)); }
    }

    public void SetServerTime(long time)
    {
        serverTime = time;
        engineTimeAtReply = Time.time;
    }
}
