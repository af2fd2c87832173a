/// <summary>
/// One battle of a Merlin trial: its group (trialId), layer, number in the group, index within
/// the layer, first-clear reward and the mystery-shop packages it unlocks.
/// </summary>
public class MerlinTrialsMainInfo
{
	public long internalId;
	public long trialId;
	public long layerId;
	public long number;
	public long firstRewardId;
	public int TrialIndex;
	public long[] IapIdArray;
}
