/*
 * Loads the alliance gift table into Alliance_GiftInfo records keyed by internal id. BuildDB
 * expects a Hashtable whose "headers" entry lists column names and whose other entries are rows
 * keyed by a numeric id, each an ArrayList of cells. It finds each column's position once by name,
 * then copies every usable row and hands it to PushData, which stores it here and registers it
 * with ConfigManager. GetData returns null for an unknown id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ConfigAlliance_Gift
{
	public Dictionary<int, Alliance_GiftInfo> datas;

	public ConfigAlliance_Gift()
	{
		datas = new Dictionary<int, Alliance_GiftInfo> ();
	}

	public void BuildDB(object res)
	{ 
		Hashtable _res = (res as Hashtable);
		if (_res == null) {
			// A wrong input type or a missing header list logs and returns, leaving any earlier
			// data in place.
			D.error ("The Config({0}) load error ; res is not a hashtable or not exsit", this.GetType ());
			return;
		}
		
		ArrayList headers = _res ["headers"] as ArrayList;
		if (headers == null) {
			D.error ("The Config({0}) load error ; headers is not a hashtable or not exsit", this.GetType ());
			return;
		}
        
		// Cells are read by these positions, so the table's column order can change as long as the
		// header names stay.
		int gift_level = ConfigManager.GetIndex (headers, "gift_level");  
		int gift_wood = ConfigManager.GetIndex (headers, "gift_wood");
		int gift_wood_count = ConfigManager.GetIndex (headers, "gift_wood_count");
		int gift_wood_chance = ConfigManager.GetIndex (headers, "gift_wood_chance");
		int gift_bronze = ConfigManager.GetIndex (headers, "gift_bronze");
		int gift_bronze_count = ConfigManager.GetIndex (headers, "gift_bronze_count");
		int gift_bronze_chance = ConfigManager.GetIndex (headers, "gift_bronze_chance");
		int gift_silver = ConfigManager.GetIndex (headers, "gift_silver");
		int gift_silver_count = ConfigManager.GetIndex (headers, "gift_silver_count");
		int gift_silver_chance = ConfigManager.GetIndex (headers, "gift_silver_chance");
		int gift_gold = ConfigManager.GetIndex (headers, "gift_gold");
		int gift_gold_count = ConfigManager.GetIndex (headers, "gift_gold_count");
		int gift_gold_chance = ConfigManager.GetIndex (headers, "gift_gold_chance");
		int gift_platinum = ConfigManager.GetIndex (headers, "gift_platinum");
		int gift_platinum_count = ConfigManager.GetIndex (headers, "gift_platinum_count");
		int gift_platinum_chance = ConfigManager.GetIndex (headers, "gift_platinum_chance");

		// This changes the caller's Hashtable; the int parse below would skip the header key
		// anyway.
		_res.Remove ("headers");
		
		foreach (object key in _res.Keys) {
			Alliance_GiftInfo data = new Alliance_GiftInfo ();
			// A key such as "12" becomes row 12; a key that is not an integer drops the row.
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			// Only the level is parsed as a number; every gift column stays a raw string for its
			// readers to parse.
			data.Gift_Level = ConfigManager.GetInt (_attrData, gift_level);  
			data.GIFT_WOOD = ConfigManager.GetString (_attrData, gift_wood);
			data.GIFT_WOOD_Count = ConfigManager.GetString (_attrData, gift_wood_count);
			data.GIFT_WOOD_Chance = ConfigManager.GetString (_attrData, gift_wood_chance);
			data.GIFT_BRONZE = ConfigManager.GetString (_attrData, gift_bronze);
			data.GIFT_BRONZE_Count = ConfigManager.GetString (_attrData, gift_bronze_count);
			data.GIFT_BRONZE_Chance = ConfigManager.GetString (_attrData, gift_bronze_chance);
			data.GIFT_SILVER = ConfigManager.GetString (_attrData, gift_silver);
			data.GIFT_SILVER_Count = ConfigManager.GetString (_attrData, gift_silver_count);
			data.GIFT_SILVER_Chance = ConfigManager.GetString (_attrData, gift_silver_chance);
			data.GIFT_GOLD = ConfigManager.GetString (_attrData, gift_gold);
			data.GIFT_GOLD_Count = ConfigManager.GetString (_attrData, gift_gold_count);
			data.GIFT_GOLD_Chance = ConfigManager.GetString (_attrData, gift_gold_chance);
			data.GIFT_PLATINUM = ConfigManager.GetString (_attrData, gift_platinum);
			data.GIFT_PLATINUM_Count = ConfigManager.GetString (_attrData, gift_platinum_count);
			data.GIFT_PLATINUM_Chance = ConfigManager.GetString (_attrData, gift_platinum_chance);

			PushData(data.internalId, data);
		}
	}


	// DataPack values for outside read only
	public Dictionary<int, Alliance_GiftInfo>.ValueCollection Values{
		get{ 
			return datas.Values;
		} 
	}

	// Add data
	private void PushData(int internalId, Alliance_GiftInfo data){
		// The first row for an id wins: keys "7" and "07" both parse to 7, and the later one is
		// neither stored nor sent to ConfigManager.
		if ( !datas.ContainsKey( internalId ) ){
			datas.Add( internalId, data);
			ConfigManager.inst.AddData(internalId, data);
		}
	}


	// Clear data
	public void Clear(){
		// Empties only this dictionary; records already passed to ConfigManager.AddData are not
		// touched here.
		if (datas != null)
			datas.Clear ();
	}

	// Get the specific item by the internalid
	public Alliance_GiftInfo GetData(int internalId){
		if ( datas.ContainsKey(internalId) ){
			return datas[internalId];
		}
		return null;
	}

}
