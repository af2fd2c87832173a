using UnityEngine;

/// <summary>
/// The game's log: formats the message and hands it to the engine.
/// </summary>
public static class D
{
    public static void error(string format, params object[] args)
    {
        Debug.LogError(string.Format(format, args));
    }
}
