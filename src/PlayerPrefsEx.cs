using UnityEngine;

/// <summary>
/// PlayerPrefs with the ByUid keys kept apart per player.
/// </summary>
public static class PlayerPrefsEx
{
    public static string GetStringByUid(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key + "_" + PlayerData.inst.uid, defaultValue);
    }

    public static void SetStringByUid(string key, string value)
    {
        PlayerPrefs.SetString(key + "_" + PlayerData.inst.uid, value);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
}
