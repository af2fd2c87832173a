/// <summary>
/// A Merlin trial group: its name, art, effects, card color and the stronghold level it needs.
/// </summary>
public class MerlinTrialsGroupInfo
{
	public long internalId;
	public string id;
	public string LocName;
	public string ImagePath;
	public string EffectPath;
	public string DetailEffectPath;
	public string backgroundColor;
	public int stronghold_level_min;
}
