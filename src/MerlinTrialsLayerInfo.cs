/// <summary>
/// A layer of a Merlin trial group: the level its battles belong to.
/// </summary>
public class MerlinTrialsLayerInfo
{
	public int level;
}
