/*
 * Config record for one buff, filled by ConfigBuffs: ids, localized texts, type, priority,
 * visibility and effects.
 */
using System;
using System.Collections.Generic;

public class Buff:IGameData{

	private int _internalID;
	private string _id;
	private string _name;

	public string Description;
	public string Type;
	public int Priority;
	public bool Visible;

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
	/// Getter only; the list exists from construction and is filled in place.
	/// </summary>
	public List<Effect> Effects{
		get{return _effects;}
	}
}
