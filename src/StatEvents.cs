/*
 * Loads stat event definitions from a parsed table and serves them by either ID, alongside string
 * constants naming events. Each definition is just an integer internal ID and a string ID. BuildDB
 * clears both maps first, so each load replaces the previous one. It then reads the "id" column
 * position, removes "headers" from the caller's Hashtable, and passes each list row with an
 * int-parsable key to Add. Add fills the two maps and registers each event with
 * ConfigManager.inst. Lookups return null or false on a miss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventData
{
    private int _internalID;  
    public int InternalID
    {
        get { return _internalID; }
    }

    private string _ID;
    public string ID
    {
        get { return _ID; }
    }

    public EventData(int internalID, string ID)
    {
        _internalID = internalID;
        _ID = ID;
    }
}

public class StatEvents 
{
    /// <summary>
    /// Fixed event ID strings; nothing in this class checks them against the loaded table.
    /// </summary>
    public const string UnitTrained = "event_unit_trained";
    public const string UnitKilled = "event_unit_killed";
    public const string UnitLost = "event_unit_lost";
    public const string UnitHealed = "event_unit_healed";
    public const string UnitDismissed = "event_unit_dismissed";

    public const string BuildingBuilt = "event_building_built";
    public const string BuildingRemoved = "event_building_removed";
    
    public const string ResourceGathered = "event_resource_gathered";
    public const string ResourceRewarded = "event_resource_rewarded";
    public const string ResourceProduced = "event_resource_produced";
    public const string ResourceBought = "event_resource_bought";

    public const string ResearchFinished = "event_research_finished";
    
    public const string BattleWon = "event_battle_won";
    public const string BattleLost = "event_battle_lost";

    public const string ChapterCompleted = "event_chapter_completed";
    public const string ChapterFailed = "event_chapter_failed";

    private Dictionary<int, EventData> _events = new Dictionary<int, EventData>();
    private Dictionary<string, int> _eventIDs = new Dictionary<string, int>();

    public StatEvents() { }

    public void BuildDB(object res)
    {
        // Clearing before validation means a null or malformed resource leaves the table empty
        // rather than keeping the old events.
        Clear();

        // A null resource is logged through Unity's Debug.LogError; a non-Hashtable one is logged
        // through D.error.
        if(res == null)
        {
            Debug.LogError(string.Format("Missing resource file {0}", "stats.json"));
            return;
        }

        Hashtable tableContents = res as Hashtable;
        if(tableContents == null)
        {
            D.error("{0} load error - invalid hashtable", GetType());
            return;
        }

        ArrayList headerIndex = tableContents["headers"] as ArrayList;
        if( headerIndex == null )
        {
            D.error("{0} load error - invalid header hashtable", GetType());
            return;
        }

        
        int internalID = 0;
        int idIdx = ConfigManager.GetIndex(headerIndex, "id");        

        tableContents.Remove("headers");

        foreach(var key in tableContents.Keys)
        {
            ArrayList row = tableContents[key] as ArrayList;
            if (row == null)
            {
                continue;
            }
            if(!int.TryParse(key.ToString(), out internalID))
            {
                continue;
            }
            EventData data = new EventData(internalID, ConfigManager.GetString(row, idIdx));
            Add(data);
        }
    }

    private void Clear()
    {
        _events.Clear();
        _eventIDs.Clear();
    }

    /// <summary>
    /// A repeated internal ID is ignored. A string ID already used by another event makes
    /// Dictionary.Add throw ArgumentException. At that point the event is already in _events, and
    /// the exception ends BuildDB.
    /// </summary>
    private void Add(EventData e)
    {
        if(_events.ContainsKey(e.InternalID))
        {
            return;
        }

        _events.Add(e.InternalID, e);
        _eventIDs.Add(e.ID, e.InternalID);

        ConfigManager.inst.AddData(e.InternalID, e);
    }

    public bool Contains(int internalID)
    {
        return _events.ContainsKey(internalID);
    }

    public bool Contains(string ID)
    {
        return _eventIDs.ContainsKey(ID);
    }

    /// <summary>
    /// Returns false with a null result when the string ID is unknown; otherwise it returns the
    /// result of the internal ID lookup.
    /// </summary>
    public bool TryGetEvenData(string inID, out EventData outEventData)
    {
        outEventData = null;
        int internalID = 0;

        if (_eventIDs.TryGetValue(inID, out internalID))
        {
            return _events.TryGetValue(internalID, out outEventData);
        }

        return false;
    }

    public bool TryGetEvenData(int inInternalID, out EventData outEventData)
    {
        outEventData = null;

        return _events.TryGetValue(inInternalID, out outEventData);
    }

    public EventData this[int internalID]
    {
        get
        {
            return _events.ContainsKey(internalID) ? _events[internalID] : null;
        }
    }

    public EventData this[string ID]
    {
        get
        {
            // Resolves the string ID to an internal ID and then to the event; returns null on a
            // miss.
            return _eventIDs.ContainsKey(ID) ? _events[_eventIDs[ID]] : null;
        }
    }
}
