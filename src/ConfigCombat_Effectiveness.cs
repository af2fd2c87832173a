/*
 * Loads the combat effectiveness table into Combat_EffectivenessInfo records, stored by internal
 * id and also reachable by their string ID. BuildDB takes a Hashtable whose "headers" entry names
 * the columns and whose other entries are numeric-keyed rows of cells. It resolves all column
 * positions first, then fills one record per usable row and passes it to PushData. Unlike the
 * other loaders here, PushData is public, so callers can add records outside BuildDB under the
 * same duplicate rules. Both GetData overloads return null for unknown keys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ConfigCombat_Effectiveness
{
	/// <summary>
	/// Primary store; the key is the row's numeric key from the table.
	/// </summary>
	public Dictionary<int, Combat_EffectivenessInfo> datas;
	/// <summary>
	/// Maps string ID to internal id and is used only by the string overload of GetData.
	/// </summary>
	private Dictionary<string, int> dicByUniqueId;

	public ConfigCombat_Effectiveness()
	{
		// Both indexes start empty and are filled together by PushData.
		datas = new Dictionary<int, Combat_EffectivenessInfo> ();
		dicByUniqueId = new Dictionary<string, int> ();
	}

	public void BuildDB(object res)
	{ 
		Hashtable _res = (res as Hashtable);
		// A non-Hashtable input or a missing header list logs an error and returns before anything
		// is stored or removed.
		if (_res == null) {
			D.error ("The Config({0}) load error ; res is not a hashtable or not exsit", this.GetType ());
			return;
		}
		
		ArrayList headers = _res ["headers"] as ArrayList;
		if (headers == null) {
			D.error ("The Config({0}) load error ; headers is not a hashtable or not exsit", this.GetType ());
			return;
		}

		// Headers are looked up by the lowercase names written here, while the record fields use
		// upper-case names; renaming a header means changing the string here as well.
		int columnid = ConfigManager.GetIndex (headers, "id");
		// Twenty player columns follow, one per unit line and tier 1 to 4: infantry, cavalry,
		// ranged, close artillery and distance artillery.
		int columnINFANTRY_T1 = ConfigManager.GetIndex (headers, "infantry_t1");
		int columnINFANTRY_T2 = ConfigManager.GetIndex (headers, "infantry_t2");
		int columnINFANTRY_T3 = ConfigManager.GetIndex (headers, "infantry_t3");
		int columnINFANTRY_T4 = ConfigManager.GetIndex (headers, "infantry_t4");
		int columnCAVALRY_T1 = ConfigManager.GetIndex (headers, "cavalry_t1");
		int columnCAVALRY_T2 = ConfigManager.GetIndex (headers, "cavalry_t2");
		int columnCAVALRY_T3 = ConfigManager.GetIndex (headers, "cavalry_t3");
		int columnCAVALRY_T4 = ConfigManager.GetIndex (headers, "cavalry_t4");
		int columnRANGED_T1 = ConfigManager.GetIndex (headers, "ranged_t1");
		int columnRANGED_T2 = ConfigManager.GetIndex (headers, "ranged_t2");
		int columnRANGED_T3 = ConfigManager.GetIndex (headers, "ranged_t3");
		int columnRANGED_T4 = ConfigManager.GetIndex (headers, "ranged_t4");
		int columnARTILLERY_CLOSE_T1 = ConfigManager.GetIndex (headers, "artillery_close_t1");
		int columnARTILLERY_CLOSE_T2 = ConfigManager.GetIndex (headers, "artillery_close_t2");
		int columnARTILLERY_CLOSE_T3 = ConfigManager.GetIndex (headers, "artillery_close_t3");
		int columnARTILLERY_CLOSE_T4 = ConfigManager.GetIndex (headers, "artillery_close_t4");
		int columnARTILLERY_DISTANCE_T1 = ConfigManager.GetIndex (headers, "artillery_distance_t1");
		int columnARTILLERY_DISTANCE_T2 = ConfigManager.GetIndex (headers, "artillery_distance_t2");
		int columnARTILLERY_DISTANCE_T3 = ConfigManager.GetIndex (headers, "artillery_distance_t3");
		int columnARTILLERY_DISTANCE_T4 = ConfigManager.GetIndex (headers, "artillery_distance_t4");
		// The monster columns repeat the same twenty names with a monster_ prefix.
		int columnMONSTER_INFANTRY_T1 = ConfigManager.GetIndex (headers, "monster_infantry_t1");
		int columnMONSTER_INFANTRY_T2 = ConfigManager.GetIndex (headers, "monster_infantry_t2");
		int columnMONSTER_INFANTRY_T3 = ConfigManager.GetIndex (headers, "monster_infantry_t3");
		int columnMONSTER_INFANTRY_T4 = ConfigManager.GetIndex (headers, "monster_infantry_t4");
		int columnMONSTER_CAVALRY_T1 = ConfigManager.GetIndex (headers, "monster_cavalry_t1");
		int columnMONSTER_CAVALRY_T2 = ConfigManager.GetIndex (headers, "monster_cavalry_t2");
		int columnMONSTER_CAVALRY_T3 = ConfigManager.GetIndex (headers, "monster_cavalry_t3");
		int columnMONSTER_CAVALRY_T4 = ConfigManager.GetIndex (headers, "monster_cavalry_t4");
		int columnMONSTER_RANGED_T1 = ConfigManager.GetIndex (headers, "monster_ranged_t1");
		int columnMONSTER_RANGED_T2 = ConfigManager.GetIndex (headers, "monster_ranged_t2");
		int columnMONSTER_RANGED_T3 = ConfigManager.GetIndex (headers, "monster_ranged_t3");
		int columnMONSTER_RANGED_T4 = ConfigManager.GetIndex (headers, "monster_ranged_t4");
		int columnMONSTER_ARTILLERY_CLOSE_T1 = ConfigManager.GetIndex (headers, "monster_artillery_close_t1");
		int columnMONSTER_ARTILLERY_CLOSE_T2 = ConfigManager.GetIndex (headers, "monster_artillery_close_t2");
		int columnMONSTER_ARTILLERY_CLOSE_T3 = ConfigManager.GetIndex (headers, "monster_artillery_close_t3");
		int columnMONSTER_ARTILLERY_CLOSE_T4 = ConfigManager.GetIndex (headers, "monster_artillery_close_t4");
		int columnMONSTER_ARTILLERY_DISTANCE_T1 = ConfigManager.GetIndex (headers, "monster_artillery_distance_t1");
		int columnMONSTER_ARTILLERY_DISTANCE_T2 = ConfigManager.GetIndex (headers, "monster_artillery_distance_t2");
		int columnMONSTER_ARTILLERY_DISTANCE_T3 = ConfigManager.GetIndex (headers, "monster_artillery_distance_t3");
		int columnMONSTER_ARTILLERY_DISTANCE_T4 = ConfigManager.GetIndex (headers, "monster_artillery_distance_t4");
		// Five priority columns, read later as text rather than numbers.
		int columnPriority_1 = ConfigManager.GetIndex (headers, "priority_1");
		int columnPriority_2 = ConfigManager.GetIndex (headers, "priority_2");
		int columnPriority_3 = ConfigManager.GetIndex (headers, "priority_3");
		int columnPriority_4 = ConfigManager.GetIndex (headers, "priority_4");
		int columnPriority_5 = ConfigManager.GetIndex (headers, "priority_5");

		// Removes the header entry from the caller's table, so only row entries remain for the
		// loop; the integer parse would also reject that key.
		_res.Remove ("headers");
		
		// Each row starts as a fresh record, so a skipped row leaves nothing behind.
		foreach (object key in _res.Keys) {
			Combat_EffectivenessInfo data = new Combat_EffectivenessInfo ();
			// Parses straight into internalId; a key that is not an integer skips the row.
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			// Rows whose value is not an ArrayList are skipped without a log.
			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			// The string ID becomes the second key, used for lookups by name.
			data.ID = ConfigManager.GetString (_attrData, columnid);
			// All forty effectiveness cells are read as doubles through the positions found above.
			data.INFANTRY_T1 = ConfigManager.GetDouble (_attrData, columnINFANTRY_T1);
			data.INFANTRY_T2 = ConfigManager.GetDouble (_attrData, columnINFANTRY_T2);
			data.INFANTRY_T3 = ConfigManager.GetDouble (_attrData, columnINFANTRY_T3);
			data.INFANTRY_T4 = ConfigManager.GetDouble (_attrData, columnINFANTRY_T4);
			data.CAVALRY_T1 = ConfigManager.GetDouble (_attrData, columnCAVALRY_T1);
			data.CAVALRY_T2 = ConfigManager.GetDouble (_attrData, columnCAVALRY_T2);
			data.CAVALRY_T3 = ConfigManager.GetDouble (_attrData, columnCAVALRY_T3);
			data.CAVALRY_T4 = ConfigManager.GetDouble (_attrData, columnCAVALRY_T4);
			data.RANGED_T1 = ConfigManager.GetDouble (_attrData, columnRANGED_T1);
			data.RANGED_T2 = ConfigManager.GetDouble (_attrData, columnRANGED_T2);
			data.RANGED_T3 = ConfigManager.GetDouble (_attrData, columnRANGED_T3);
			data.RANGED_T4 = ConfigManager.GetDouble (_attrData, columnRANGED_T4);
			data.ARTILLERY_CLOSE_T1 = ConfigManager.GetDouble (_attrData, columnARTILLERY_CLOSE_T1);
			data.ARTILLERY_CLOSE_T2 = ConfigManager.GetDouble (_attrData, columnARTILLERY_CLOSE_T2);
			data.ARTILLERY_CLOSE_T3 = ConfigManager.GetDouble (_attrData, columnARTILLERY_CLOSE_T3);
			data.ARTILLERY_CLOSE_T4 = ConfigManager.GetDouble (_attrData, columnARTILLERY_CLOSE_T4);
			data.ARTILLERY_DISTANCE_T1 = ConfigManager.GetDouble (_attrData, columnARTILLERY_DISTANCE_T1);
			data.ARTILLERY_DISTANCE_T2 = ConfigManager.GetDouble (_attrData, columnARTILLERY_DISTANCE_T2);
			data.ARTILLERY_DISTANCE_T3 = ConfigManager.GetDouble (_attrData, columnARTILLERY_DISTANCE_T3);
			data.ARTILLERY_DISTANCE_T4 = ConfigManager.GetDouble (_attrData, columnARTILLERY_DISTANCE_T4);
			data.MONSTER_INFANTRY_T1 = ConfigManager.GetDouble (_attrData, columnMONSTER_INFANTRY_T1);
			data.MONSTER_INFANTRY_T2 = ConfigManager.GetDouble (_attrData, columnMONSTER_INFANTRY_T2);
			data.MONSTER_INFANTRY_T3 = ConfigManager.GetDouble (_attrData, columnMONSTER_INFANTRY_T3);
			data.MONSTER_INFANTRY_T4 = ConfigManager.GetDouble (_attrData, columnMONSTER_INFANTRY_T4);
			data.MONSTER_CAVALRY_T1 = ConfigManager.GetDouble (_attrData, columnMONSTER_CAVALRY_T1);
			data.MONSTER_CAVALRY_T2 = ConfigManager.GetDouble (_attrData, columnMONSTER_CAVALRY_T2);
			data.MONSTER_CAVALRY_T3 = ConfigManager.GetDouble (_attrData, columnMONSTER_CAVALRY_T3);
			data.MONSTER_CAVALRY_T4 = ConfigManager.GetDouble (_attrData, columnMONSTER_CAVALRY_T4);
			data.MONSTER_RANGED_T1 = ConfigManager.GetDouble (_attrData, columnMONSTER_RANGED_T1);
			data.MONSTER_RANGED_T2 = ConfigManager.GetDouble (_attrData, columnMONSTER_RANGED_T2);
			data.MONSTER_RANGED_T3 = ConfigManager.GetDouble (_attrData, columnMONSTER_RANGED_T3);
			data.MONSTER_RANGED_T4 = ConfigManager.GetDouble (_attrData, columnMONSTER_RANGED_T4);
			data.MONSTER_ARTILLERY_CLOSE_T1 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_CLOSE_T1);
			data.MONSTER_ARTILLERY_CLOSE_T2 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_CLOSE_T2);
			data.MONSTER_ARTILLERY_CLOSE_T3 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_CLOSE_T3);
			data.MONSTER_ARTILLERY_CLOSE_T4 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_CLOSE_T4);
			data.MONSTER_ARTILLERY_DISTANCE_T1 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_DISTANCE_T1);
			data.MONSTER_ARTILLERY_DISTANCE_T2 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_DISTANCE_T2);
			data.MONSTER_ARTILLERY_DISTANCE_T3 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_DISTANCE_T3);
			data.MONSTER_ARTILLERY_DISTANCE_T4 = ConfigManager.GetDouble (_attrData, columnMONSTER_ARTILLERY_DISTANCE_T4);
			// Priority cells stay strings, unparsed.
			data.Priority_1 = ConfigManager.GetString (_attrData, columnPriority_1);
			data.Priority_2 = ConfigManager.GetString (_attrData, columnPriority_2);
			data.Priority_3 = ConfigManager.GetString (_attrData, columnPriority_3);
			data.Priority_4 = ConfigManager.GetString (_attrData, columnPriority_4);
			data.Priority_5 = ConfigManager.GetString (_attrData, columnPriority_5);

			// Both keys go to PushData; the record is stored only if its internal id is new.
			PushData(data.internalId, data.ID, data);
		}
	}


	// DataPack values for outside read only
	public Dictionary<int, Combat_EffectivenessInfo>.ValueCollection Values{
		// Exposes a live view of the values in datas, so it reflects later adds and clears without
		// a copy.
		get{ 
			return datas.Values;
		} 
	}

	// Add data
	public void PushData(int internalId, string uniqueId, Combat_EffectivenessInfo data){
		// A repeated internal id is ignored entirely: keys "5" and "05" both parse to 5, and only
		// the row the Hashtable yields first is stored and registered.
		if ( !datas.ContainsKey( internalId ) ){
			datas.Add( internalId, data);
			// A string ID already in use keeps pointing at its first record, so the new record is
			// found only by internal id.
			if( !dicByUniqueId.ContainsKey( uniqueId) ){
				dicByUniqueId.Add(uniqueId, internalId);
			}
			// Each newly stored record is also registered with ConfigManager under the same
			// internal id.
			ConfigManager.inst.AddData(internalId, data);
		}
	}


	// Clear data
	public void Clear(){
		// Empties both indexes; registrations already made through ConfigManager.AddData are left
		// as they are.
		if (datas != null)
			datas.Clear ();

		if (dicByUniqueId != null)
			dicByUniqueId.Clear ();
	}

	// Get the specific item by the internalid
	public Combat_EffectivenessInfo GetData(int internalId){
		// Returns null rather than throwing for an id that was never stored.
		if ( datas.ContainsKey(internalId) ){
			return datas[internalId];
		}
		return null;
	}
	// Get the specific item by the uniqueId
	public Combat_EffectivenessInfo GetData(string uniqueId){
		if ( !dicByUniqueId.ContainsKey(uniqueId) ){
			return null;
		}
		// Resolves the name to its internal id, then reads the record from datas.
		return datas[dicByUniqueId[uniqueId]];
	}
}
