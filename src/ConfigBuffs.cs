/*
 * Builds Buff records from the buff config table and indexes them both by internal id and by their
 * string ID. It reads the same Hashtable layout as the other config loaders. It localizes name and
 * description as each row is read, and gives each buff it stores exactly one Effect made from its
 * first benefit columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using I2.Loc;

public class ConfigBuffs
{
	public Dictionary<int, Buff> datas;
	/// <summary>
	/// Maps a buff's string ID to its internal id; the first buff to use an ID keeps it.
	/// </summary>
	private Dictionary<string, int> dicByUniqueId;

	public ConfigBuffs()
	{
		datas = new Dictionary<int, Buff> ();
		dicByUniqueId = new Dictionary<string, int> ();
	}

	public void BuildDB(object res)
	{ 
		Hashtable _res = (res as Hashtable);
		if (_res == null) {
			D.error ("The Config({0}) load error ; res is not a hashtable or not exsit", this.GetType ());
			return;
		}
		
		ArrayList headers = _res ["headers"] as ArrayList;
		if (headers == null) {
			D.error ("The Config({0}) load error ; headers is not a hashtable or not exsit", this.GetType ());
			return;
		}

		int columnid = ConfigManager.GetIndex (headers, "id");
		int columnloc_name_id = ConfigManager.GetIndex (headers, "loc_name_id");
		int columnloc_description_id = ConfigManager.GetIndex (headers, "loc_description_id");
		int columntypeid = ConfigManager.GetIndex (headers, "type");
		int columnpriority = ConfigManager.GetIndex (headers, "priority");
		int columnbenefit_id_1 = ConfigManager.GetIndex (headers, "benefit_id_1");
		int columnbenefit_value_1 = ConfigManager.GetIndex (headers, "benefit_value_1");
		int columnvisible = ConfigManager.GetIndex (headers, "visible");

		_res.Remove ("headers");
		
		foreach (object key in _res.Keys) {
			int internalid;
			Buff buff = new Buff ();
			if (!int.TryParse (key.ToString (), out internalid))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			buff.InternalID = internalid;
			buff.ID = ConfigManager.GetString (_attrData, columnid);
			// Text is localized at load time, so these fields keep the language that was active
			// when BuildDB ran.
			buff.Name = ScriptLocalization.Get (ConfigManager.GetString (_attrData, columnloc_name_id), true);
			buff.Description = ScriptLocalization.Get (ConfigManager.GetString (_attrData, columnloc_description_id), true);
			buff.Type = ConfigManager.GetString (_attrData, columntypeid);
			buff.Priority = ConfigManager.GetInt (_attrData, columnpriority);
			// The effect carries the benefit id, its value as a float, a Buff source tag with this
			// buff's internal id, 0 and ConditionType.all.
			buff.Effects.Add(new Effect(ConfigManager.GetInt(_attrData, columnbenefit_id_1), ConfigManager.GetFloat(_attrData, columnbenefit_value_1), 
                                                  Effect.SourceType.Buff, buff.InternalID, 0, Effect.ConditionType.all));
			buff.Visible = ConfigManager.GetBool (_attrData, columnvisible);

			PushData(buff.InternalID, buff.ID, buff);
		}
	}


	// DataPack values for outside read only
	public Dictionary<int, Buff>.ValueCollection Values{
		get{ 
			return datas.Values;
		} 
	}

	// Add data
	private void PushData(int internalId, string uniqueId, Buff data){
		if ( !datas.ContainsKey( internalId ) ){
			datas.Add( internalId, data);
			// A second buff with the same ID is still stored by internal id, but string lookups
			// keep returning the first.
			if( !dicByUniqueId.ContainsKey( uniqueId) ){
				dicByUniqueId.Add(uniqueId, internalId);
			}
			ConfigManager.inst.AddData(internalId, data);
		}
	}


	// Clear data
	public void Clear(){
		// Clears both indexes together so string lookups cannot point at removed ids.
		if (datas != null)
			datas.Clear ();

		if (dicByUniqueId != null)
			dicByUniqueId.Clear ();
	}

	// Get the specific item by the internalid
	public Buff GetData(int internalId){
		if ( datas.ContainsKey(internalId) ){
			return datas[internalId];
		}
		return null;
	}
	// Get the specific item by the uniqueId
	public Buff GetData(string uniqueId){
		// Unknown IDs give null; known ones resolve through the internal id.
		if ( !dicByUniqueId.ContainsKey(uniqueId) ){
			return null;
		}
		return datas[dicByUniqueId[uniqueId]];
	}
}
