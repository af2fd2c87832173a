/// <summary>
/// One row of combat effectiveness config, built by ConfigCombat_Effectiveness, which stores it
/// under internalId and also indexes it by ID. It holds one double for each of infantry, cavalry,
/// ranged, close artillery and distance artillery at tiers 1 to 4, then the same twenty for monster
/// units, forty numbers in all. These are followed by five Priority values kept as plain strings.
/// </summary>
public class Combat_EffectivenessInfo
{
	public int internalId;
	public string ID;
	public double INFANTRY_T1;
	public double INFANTRY_T2;
	public double INFANTRY_T3;
	public double INFANTRY_T4;
	public double CAVALRY_T1;
	public double CAVALRY_T2;
	public double CAVALRY_T3;
	public double CAVALRY_T4;
	public double RANGED_T1;
	public double RANGED_T2;
	public double RANGED_T3;
	public double RANGED_T4;
	public double ARTILLERY_CLOSE_T1;
	public double ARTILLERY_CLOSE_T2;
	public double ARTILLERY_CLOSE_T3;
	public double ARTILLERY_CLOSE_T4;
	public double ARTILLERY_DISTANCE_T1;
	public double ARTILLERY_DISTANCE_T2;
	public double ARTILLERY_DISTANCE_T3;
	public double ARTILLERY_DISTANCE_T4;
	public double MONSTER_INFANTRY_T1;
	public double MONSTER_INFANTRY_T2;
	public double MONSTER_INFANTRY_T3;
	public double MONSTER_INFANTRY_T4;
	public double MONSTER_CAVALRY_T1;
	public double MONSTER_CAVALRY_T2;
	public double MONSTER_CAVALRY_T3;
	public double MONSTER_CAVALRY_T4;
	public double MONSTER_RANGED_T1;
	public double MONSTER_RANGED_T2;
	public double MONSTER_RANGED_T3;
	public double MONSTER_RANGED_T4;
	public double MONSTER_ARTILLERY_CLOSE_T1;
	public double MONSTER_ARTILLERY_CLOSE_T2;
	public double MONSTER_ARTILLERY_CLOSE_T3;
	public double MONSTER_ARTILLERY_CLOSE_T4;
	public double MONSTER_ARTILLERY_DISTANCE_T1;
	public double MONSTER_ARTILLERY_DISTANCE_T2;
	public double MONSTER_ARTILLERY_DISTANCE_T3;
	public double MONSTER_ARTILLERY_DISTANCE_T4;
	public string Priority_1;
	public string Priority_2;
	public string Priority_3;
	public string Priority_4;
	public string Priority_5;
}
