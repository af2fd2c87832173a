/*
 * Loads per-level skill data from a parsed table and serves it by integer internal ID or string
 * ID. Each SkillLevelData keeps the level's identity fields, up to five prerequisite values and up
 * to five conditional effects. It fetches its display name from ConfigManager.inst.DB_Skills using
 * its skill internal ID. BuildDB maps column names to positions from the "headers" list, removes
 * that entry from the caller's Hashtable, and builds one object per row whose key parses as an
 * int. Add then fills the two lookup maps and registers the object with ConfigManager.inst.
 * BuildDB does not clear first, so reloading keeps earlier entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Data for all levels of a single skill.
/// </summary>
public class SkillLevelData : IGameData
{
    /// <summary>
    /// Suffix for the description's localization key; for example, ID "fireball_2" looks up
    /// "fireball_2_info".
    /// </summary>
    private static readonly string DescKey = "_info";

    private int _internalID;
    public int InternalID { get { return _internalID; } }

    private string _id;
    public string ID { get { return _id; } }

    /// <summary>
    /// Not stored: each read looks the skill up in ConfigManager.inst.DB_Skills, so that table must
    /// be loaded and must hold SkillInternalID whenever Name is used.
    /// </summary>
    public string Name { get { return ConfigManager.inst.DB_Skills[SkillInternalID].Name; } }

    private string _desc;
    public string Description { get { return _desc; } }

    private int _skillInternalID;
    public int SkillInternalID { get { return _skillInternalID; } }

    private int _skillTree;
    public int SkillTree { get { return _skillTree; } }

    private int _skillTier;
    public int SkillTier { get { return _skillTier; } }

    private int _skillLevel;
    public int SkillLevel { get { return _skillLevel; } }

    /// <summary>
    /// Prerequisite values from the req_id columns, in column order, with zero or negative entries
    /// left out.
    /// </summary>
    public List<int> RequiredSkillLevels = new List<int>();
    public List<Effect> Effects = new List<Effect>();

    public SkillLevelData(int internalID, string ID, int skillInternalID, int skillTree, int skillTier, int skillLevel)
    {
        _internalID = internalID;
        _id = ID;
        _skillInternalID = skillInternalID;
        _skillTree = skillTree;
        _skillTier = skillTier;
        _skillLevel = skillLevel;
        // Localized once at construction and stored, unlike Name, which is looked up on every
        // read.
        _desc = I2.Loc.ScriptLocalization.Get(ID + DescKey, true); 
    }
}

public class ConfigSkillLevels
{
    private static readonly int REQUIREMENT_COUNT = 5;
    private static readonly int EFFECT_COUNT = 5;
    
    private Dictionary<int, SkillLevelData> SkillLevels;
    private Dictionary<string, int> SkillLevelIDs;

    public ConfigSkillLevels()
    {
        SkillLevels = new Dictionary<int, SkillLevelData>();
        SkillLevelIDs = new Dictionary<string, int>();
    }

    /// <summary>
    /// Missing columns are not checked here; whatever GetIndex returns for an absent header goes to
    /// the row readers unchanged.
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
        int skillIdx = ConfigManager.GetIndex(headerIndex, "skill_id");
        int treeIdx = ConfigManager.GetIndex(headerIndex, "tree");
        int tierIdx = ConfigManager.GetIndex(headerIndex, "tier");
        int levelIdx = ConfigManager.GetIndex(headerIndex, "level");

        int[] requirementIdx = new int[REQUIREMENT_COUNT];
        requirementIdx[0] = ConfigManager.GetIndex(headerIndex, "req_id_1");
        requirementIdx[1] = ConfigManager.GetIndex(headerIndex, "req_id_2");
        requirementIdx[2] = ConfigManager.GetIndex(headerIndex, "req_id_3");
        requirementIdx[3] = ConfigManager.GetIndex(headerIndex, "req_id_4");
        requirementIdx[4] = ConfigManager.GetIndex(headerIndex, "req_id_5");

        int[] effectElementIdx = new int[EFFECT_COUNT];
        effectElementIdx[0] = ConfigManager.GetIndex(headerIndex, "benefit_id_1");
        effectElementIdx[1] = ConfigManager.GetIndex(headerIndex, "benefit_id_2");
        effectElementIdx[2] = ConfigManager.GetIndex(headerIndex, "benefit_id_3");
        effectElementIdx[3] = ConfigManager.GetIndex(headerIndex, "benefit_id_4");
        effectElementIdx[4] = ConfigManager.GetIndex(headerIndex, "benefit_id_5");

        int[] effectMultiplierIdx = new int[EFFECT_COUNT];
        effectMultiplierIdx[0] = ConfigManager.GetIndex(headerIndex, "benefit_value_1");
        effectMultiplierIdx[1] = ConfigManager.GetIndex(headerIndex, "benefit_value_2");
        effectMultiplierIdx[2] = ConfigManager.GetIndex(headerIndex, "benefit_value_3");
        effectMultiplierIdx[3] = ConfigManager.GetIndex(headerIndex, "benefit_value_4");
        effectMultiplierIdx[4] = ConfigManager.GetIndex(headerIndex, "benefit_value_5");

        int[] conditionElementIdx = new int[EFFECT_COUNT];
        conditionElementIdx[0] = ConfigManager.GetIndex(headerIndex, "condition_1");
        conditionElementIdx[1] = ConfigManager.GetIndex(headerIndex, "condition_2");
        conditionElementIdx[2] = ConfigManager.GetIndex(headerIndex, "condition_3");
        conditionElementIdx[3] = ConfigManager.GetIndex(headerIndex, "condition_4");
        conditionElementIdx[4] = ConfigManager.GetIndex(headerIndex, "condition_5");

        // This changes the caller's table so that the loop below sees only rows.
        tableContents.Remove("headers");

        // Process skill levels        
        int internalID;
        foreach (var key in tableContents.Keys)
        {
            // A row with a non-numeric key or a non-list value is skipped without logging.
            if (!int.TryParse(key.ToString(), out internalID))
            {
                continue;
            }

            ArrayList content = tableContents[key] as ArrayList;
            if (content == null)
            {
                continue;
            }

            SkillLevelData skillLevel = new SkillLevelData(internalID,
                ConfigManager.GetString(content, idIdx),
                ConfigManager.GetInt(content, skillIdx),
                ConfigManager.GetInt(content, treeIdx),
                ConfigManager.GetInt(content, tierIdx),
                ConfigManager.GetInt(content, levelIdx));

            // A requirement is kept only if its value is above zero, so slots 12, 0, 15, 0, 0 give
            // [12, 15].
            for (int i = 0; i < REQUIREMENT_COUNT; ++i)
            {
                if (ConfigManager.GetInt(content, requirementIdx[i]) > 0)
                {
                    skillLevel.RequiredSkillLevels.Add(ConfigManager.GetInt(content, requirementIdx[i]));
                }
            }

            for (int i = 0; i < EFFECT_COUNT; ++i)
            {
                if (ConfigManager.GetString(content, effectElementIdx[i]).Length > 0)
                {
                    // IsDefined with a string matches enum names exactly. Only a name in its exact
                    // letter case passes, and numeric strings fail, so the ignoreCase flag on
                    // Parse below never changes the result.
                    if (!Enum.IsDefined(typeof(Effect.ConditionType), ConfigManager.GetString(content, conditionElementIdx[i])))
                    {
                        continue;
                    }

                    // The effect's source is the parent skill's internal ID, not this level's own,
                    // so all levels of one skill share a source.
                    skillLevel.Effects.Add(new Effect(
                        ConfigManager.GetInt(content, effectElementIdx[i]),
                        ConfigManager.GetFloat(content, effectMultiplierIdx[i]),
                        Effect.SourceType.Skill,
                        skillLevel.SkillInternalID,
                        -1,
                        (Effect.ConditionType)Enum.Parse(typeof(Effect.ConditionType), ConfigManager.GetString(content, conditionElementIdx[i]), true))
                    );
                }
            }

            Add(skillLevel);
        }
    }

    /// <summary>
    /// Live view over all loaded levels.
    /// </summary>
    public Dictionary<int, SkillLevelData>.ValueCollection Values { get { return SkillLevels.Values; } }

    /// <summary>
    /// The first object per internal ID wins. A repeated string ID keeps pointing at the first
    /// level that used it.
    /// </summary>
    private void Add(SkillLevelData skillLevel)
    {
        if (!SkillLevels.ContainsKey(skillLevel.InternalID))
        {

            SkillLevels.Add(skillLevel.InternalID, skillLevel);

            if (!SkillLevelIDs.ContainsKey(skillLevel.ID))
            {
                SkillLevelIDs.Add(skillLevel.ID, skillLevel.InternalID);
            }

            ConfigManager.inst.AddData(skillLevel.InternalID, skillLevel);
        }
    }

    /// <summary>
    /// Clears only the local maps; objects registered with ConfigManager.inst stay there.
    /// </summary>
    public void Clear()
    {
        if (SkillLevels != null)
        {
            SkillLevels.Clear();
        }

        if (SkillLevelIDs != null)
        {
            SkillLevelIDs.Clear();
        }
    }

    public SkillLevelData this[int internalID]
    {
        get
        {
            return GetData(internalID);
        }
    }

    public SkillLevelData this[string ID]
    {
        get
        {
            return GetData(ID);
        }
    }

    public bool Contains(string ID)
    {
        return SkillLevelIDs.ContainsKey(ID);
    }

    public bool Contains(int internalID)
    {
        return SkillLevels.ContainsKey(internalID);
    }

    private SkillLevelData GetData(int internalID)
    {
        if (SkillLevels.ContainsKey(internalID))
        {
            return SkillLevels[internalID];
        }

        return null;
    }

    /// <summary>
    /// Two-step lookup through SkillLevelIDs; returns null rather than throwing when the string ID
    /// is unknown.
    /// </summary>
    private SkillLevelData GetData(string ID)
    {
        if (!SkillLevelIDs.ContainsKey(ID))
        {
            return null;
        }

        return SkillLevels[SkillLevelIDs[ID]];
    }

}
