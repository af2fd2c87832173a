using System;
using System.Globalization;

/// <summary>
/// A benefit property: its name, its place in lists and how its values read.
/// </summary>
public class PropertyDefinition
{
    public enum FormatType
    {
        Value,
        Percent
    }

    public string Name;
    public int Priority;
    public FormatType Format;

    /// <summary>
    /// The value as shown: a percent value 0.05 reads "5%"; withSign puts "+" before a value that
    /// is not negative, absolute drops the sign of a negative one.
    /// </summary>
    public string ConvertToDisplayString(double value, bool absolute, bool withSign)
    {
        if (absolute)
        {
            value = Math.Abs(value);
        }
        string text = Format == FormatType.Percent
            ? (value * 100).ToString("0.##", CultureInfo.InvariantCulture) + "%"
            : value.ToString("0.##", CultureInfo.InvariantCulture);
        return withSign && value >= 0 ? "+" + text : text;
    }
}
