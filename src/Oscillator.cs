/*
 * A lazily created MonoBehaviour that reads NetServerTime.inst.ServerTimestamp on every frame. It
 * raises secondEvent with the new value whenever that value differs from the last one seen.
 */
using System;
using UnityEngine;

/// <summary>
/// Ticks once per server second: secondEvent gets the new server time. Made on first use.
/// </summary>
public class Oscillator : MonoBehaviour
{
    private static Oscillator _instance;

    public event Action<int> secondEvent;

    private int lastSecond;

    public static Oscillator Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("Oscillator").AddComponent<Oscillator>();
                // Seeded with the current server time, so the first frame raises nothing.
                // Listeners hear the first change, not the time at creation.
                _instance.lastSecond = NetServerTime.inst.ServerTimestamp;
            }
            return _instance;
        }
    }

    public static bool IsAvailable
    {
        get { return _instance != null; }
    }

    public NetServerTime ServerTime
    {
        get { return NetServerTime.inst; }
    }

    private void Update()
    {
        int now = ServerTime.ServerTimestamp;
        // Fires on any change, not once per elapsed second. If the timestamp jumps from 100 to 105
        // between frames, a single event carries 105; a step backwards fires too.
        if (now != lastSecond)
        {
            lastSecond = now;
            if (secondEvent != null)
            {
                secondEvent(now);
            }
        }
    }
}
