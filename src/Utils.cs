using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Text, time and GameObject helpers the screens share.
/// </summary>
public static class Utils
{
    /// <summary>
    /// The localized text of a term, with its parameters given as name/value pairs.
    /// </summary>
    public static string XLAT(string key, params object[] args)
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            para[args[i].ToString()] = Convert.ToString(args[i + 1], CultureInfo.InvariantCulture);
        }
        return ScriptLocalization.GetWithPara(key, para);
    }

    public static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// "HH:MM:SS" (hours may pass 24); with days "Nd HH:MM:SS" once a day is reached, or always
    /// with keepZeroDays; trimHours drops a zero hour part when no days are shown. A negative
    /// time reads as zero.
    /// </summary>
    public static string FormatTime(long seconds, bool withDays, bool keepZeroDays = false, bool trimHours = false)
    {
        seconds = Math.Max(0, seconds);
        long days = withDays ? seconds / 86400 : 0;
        long hours = (seconds - days * 86400) / 3600;
        string text = string.Format("{0:00}:{1:00}", seconds / 60 % 60, seconds % 60);
        bool showDays = withDays && (days > 0 || keepZeroDays);
        if (hours > 0 || showDays || !trimHours)
        {
            text = string.Format("{0:00}:", hours) + text;
        }
        return showDays ? days + "d " + text : text;
    }

    /// <summary>
    /// The two largest units: "2d 3h", "3h 4m", "4m 5s" or "5s".
    /// </summary>
    public static string FormatTime1(long seconds)
    {
        seconds = Math.Max(0, seconds);
        long[] values = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
        string[] units = { "d", "h", "m", "s" };
        int first = 0;
        while (first < 3 && values[first] == 0)
        {
            first++;
        }
        string text = values[first] + units[first];
        return first < 3 ? text + " " + values[first + 1] + units[first + 1] : text;
    }

    public static string FormatTimeYYYYMMDDHHMMSS(long time, string separator)
    {
        string format = string.Format("yyyy'{0}'MM'{0}'dd HH:mm:ss", separator);
        return DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime.ToString(format, CultureInfo.InvariantCulture);
    }

    public static string FormatTimeMMDDHHMMSS(long time)
    {
        return DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime.ToString("MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "1234567" reads "1,234,567"; a sign and decimals stay as they are.
    /// </summary>
    public static string FormatThousands(string number)
    {
        int start = number.StartsWith("-") ? 1 : 0;
        int end = number.IndexOf('.');
        if (end < 0)
        {
            end = number.Length;
        }
        for (int i = end - 3; i > start; i -= 3)
        {
            number = number.Insert(i, ",");
        }
        return number;
    }

    /// <summary>
    /// 999 reads "999", 1500 "1.5K", 2000000 "2M", 3100000000 "3.1B".
    /// </summary>
    public static string FormatShortThousandsLong(long number)
    {
        string[] units = { "", "K", "M", "B" };
        double value = number;
        int unit = 0;
        while (Math.Abs(value) >= 1000 && unit < units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        return (Math.Floor(value * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture) + units[unit];
    }

    /// <summary>
    /// A copy of the object beside it (or under the given parent), in its place; active when
    /// asked.
    /// </summary>
    public static GameObject DuplicateGOB(GameObject src, Transform parent = null, bool active = false)
    {
        GameObject copy = (GameObject)UnityEngine.Object.Instantiate(src);
        copy.name = src.name;
        copy.transform.SetParent(parent != null ? parent : src.transform.parent);
        copy.transform.localPosition = src.transform.localPosition;
        copy.transform.localScale = src.transform.localScale;
        if (active)
        {
            copy.SetActive(true);
        }
        return copy;
    }

    public static void SetLPY(GameObject go, float y)
    {
        Vector3 position = go.transform.localPosition;
        position.y = y;
        go.transform.localPosition = position;
    }

    /// <summary>
    /// A table from key/value pairs.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static long TryParseLong(Hashtable data, string key)
    {
        long value = 0;
        DB.DatabaseTools.UpdateData(data, key, ref value);
        return value;
    }

    /// <summary>
    /// A benefit value as shown, with its sign: 0.15 in percent reads "+15%".
    /// </summary>
    public static string GetBenefitValueString(PropertyDefinition.FormatType format, double value)
    {
        return new PropertyDefinition { Format = format }.ConvertToDisplayString(value, false, true);
    }
}
