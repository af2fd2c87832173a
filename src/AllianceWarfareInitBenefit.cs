/// <summary>
/// The base benefits of an ore mine in the alliance war, before they are scaled by its ore.
/// </summary>
public class AllianceWarfareInitBenefit
{
	public int internalId;
	public Benefits benefits = new Benefits ();
}
