/// <summary>
/// A benefit property: its name, its place in lists and how its value is shown.
/// </summary>
public class PropertyDefinition
{
	public enum FormatType
	{
		Integer,
		Percent
	}

	public string Name;
	public int Priority;
	public FormatType Format;
}
