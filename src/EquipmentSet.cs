/*
 * Config record for an equipment set: ids, name, description, item count and effects.
 */
using System.Collections.Generic;

public class EquipmentSet:IGameData{

	private int _internalID;
	private string _id;
	private string _name;

	public string Description;
	public int ItemCount;

	private List<Effect> _effects = new List<Effect>();

	public int InternalID{
		get{ return _internalID; }
		set{ _internalID = value; }
	}
	public string ID{
		get{ return _id; }
		set{ _id = value; }
	}
	public string Name{
		get{ return _name; }
		set{ _name = value; }
	}
	/// <summary>
	/// Getter only; the list is created with the object and filled in place.
	/// </summary>
	public List<Effect> Effects{
		get{return _effects;}
	}


}
