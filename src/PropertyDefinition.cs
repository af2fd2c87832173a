using System;
using System.Globalization;

/// <summary>
/// A benefit property: its localized name, its order among the others and how its value reads.
/// </summary>
public class PropertyDefinition
{
	public enum FormatType
	{
		Value,
		Percent,
	}

	public string Name;
	public int Priority;
	public PropertyDefinition.FormatType Format;

	// The value as shown: a percent of the fraction for Percent; absolute drops the sign of a
	// negative value, withSign puts "+" before one that is not negative
	public string ConvertToDisplayString(double value, bool absolute, bool withSign){
		if (absolute)
			value = Math.Abs (value);
		string text = Format == FormatType.Percent
			? (value * 100).ToString ("0.##", CultureInfo.InvariantCulture) + "%"
			: value.ToString ("0.##", CultureInfo.InvariantCulture);
		return withSign && value >= 0 ? "+" + text : text;
	}
}
