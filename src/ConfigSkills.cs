/*
 * Loads skills from a parsed table and serves them by either ID. Each skill has an integer
 * internal ID, a string ID, an image value and a localized name. BuildDB reads the "id" and
 * "image" column positions from the "headers" list and removes that entry from the caller's
 * Hashtable. It then passes a Skill to Add for every row with an int-parsable key and a list
 * value. Add keeps two maps in step and registers each skill with ConfigManager.inst.
 */
using System.Collections;
using System.Collections.Generic;

public class Skill : IGameData
{
    /// <summary>
    /// The name is localized once, at construction, from ID plus this suffix; for example,
    /// "archery" looks up "archery_name".
    /// </summary>
    private static readonly string NameKey = "_name";

    private int _internalID;
    public int InternalID { get { return _internalID; } }

    private string _id;
    public string ID { get { return _id; } }

    private string _name;
    public string Name { get { return _name; } }

    private string _image;
    public string Image { get { return _image; } }

    public Skill(int internalID, string ID, string image)
    {
        _internalID = internalID;
        _id = ID;
        _image = image;
        _name = I2.Loc.ScriptLocalization.Get(ID + NameKey, true);

    }
}

public class ConfigSkills
{
    private Dictionary<int, Skill> Skills = new Dictionary<int, Skill>();
    private Dictionary<string, int> SkillIDs = new Dictionary<string, int>();

    public ConfigSkills() { }

    /// <summary>
    /// Does not clear earlier data; Add drops rows whose internal ID is already loaded.
    /// </summary>
    public void BuildDB(object res)
    {
        Hashtable tableContents = res as Hashtable;
        if (tableContents == null)
        {
            D.error("{0} load error - invalid hashtable", GetType());
            return;
        }

        ArrayList headerIndex = tableContents["headers"] as ArrayList;
        if (headerIndex == null)
        {
            D.error("{0} load error - invalid header hashtable", GetType());
            return;
        }

        // Process header id indices
        int idIdx = ConfigManager.GetIndex(headerIndex, "id");
        int imageIdx = ConfigManager.GetIndex(headerIndex, "image");

        tableContents.Remove("headers");

        // Process available skills        
        int internalID;
        foreach(var key in tableContents.Keys)
        {
            if (!int.TryParse(key.ToString(), out internalID))
            {
                continue;
            }

            ArrayList content = tableContents[key] as ArrayList;
            if (content == null)
            {
                continue;
            }

            Add(new Skill(internalID, 
                ConfigManager.GetString(content, idIdx),
                ConfigManager.GetString(content, imageIdx)));
        }
    }

    /// <summary>
    /// The first skill per internal ID is kept. For a repeated string ID the string map keeps the
    /// first, while later skills stay reachable by internal ID only.
    /// </summary>
    private void Add(Skill skill)
    {
        if (!Skills.ContainsKey(skill.InternalID))
        {
            Skills.Add(skill.InternalID, skill);

            if (!SkillIDs.ContainsKey(skill.ID))
            {
                SkillIDs.Add(skill.ID, skill.InternalID);
            }

            ConfigManager.inst.AddData(skill.InternalID, skill);
        }
    }

    /// <summary>
    /// Clears both local maps but leaves skills registered with ConfigManager.inst.
    /// </summary>
    public void Clear()
    {
        if(Skills != null)
        {
            Skills.Clear();
        }

        if(SkillIDs != null)
        {
            SkillIDs.Clear();
        }
    }

    public Skill this[string ID]
    {
        get
        {
            return GetData(ID);
        }
    }

    public Skill this[int internalID]
    {
        get
        {
            return GetData(internalID);
        }
    }

    public bool Contains(string ID)
    {
        return SkillIDs.ContainsKey(ID);
    }

    public bool Contains(int internalID)
    {
        return Skills.ContainsKey(internalID);
    }

    private Skill GetData(int internalID)
    {
        if (Skills.ContainsKey(internalID))
        {
            return Skills[internalID];
        }

        return null;
    }

    /// <summary>
    /// Returns null for an unknown string ID; otherwise it resolves through SkillIDs to the
    /// internal ID and then to the Skill.
    /// </summary>
    private Skill GetData(string ID)
    {
        if (SkillIDs.ContainsKey(ID))
        {
            return Skills[SkillIDs[ID]];
        }

        return null;
    }
}
