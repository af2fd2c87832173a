/*
 * Loads equipment sets from a parsed table and serves them by integer key or string ID. The table
 * is a Hashtable whose "headers" entry lists column names and whose other entries map numeric keys
 * to row lists. BuildDB finds each column's position once, turns every valid row into an
 * EquipmentSet with up to five conditional effects, and hands it to Add. Add fills two maps that
 * must stay in step: sets by internal ID, and internal IDs by string ID. It also registers each
 * set with ConfigManager.inst. Lookups return null instead of throwing when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ConfigEquipmentSets
{
    private static readonly int EFFECT_COUNT = 5;

    /// <summary>
    /// Primary store. The string ID map below points into it, so any internal ID placed there must
    /// also exist here.
    /// </summary>
    private Dictionary<int, EquipmentSet> EquipmentSets = new Dictionary<int, EquipmentSet>();
    private Dictionary<string, int> EquipmentSetIDs = new Dictionary<string, int>();

    public ConfigEquipmentSets()
    {
    }

    /// <summary>
    /// Does not clear earlier data, so a second call keeps the old sets and drops rows whose
    /// internal IDs are already loaded.
    /// </summary>
    public void BuildDB(object res)
    {
        Hashtable tableContents = res as Hashtable;
        if (tableContents == null)
        {
            D.error("{0} load error: res is not a hashtable", GetType());
            return;
        }

        // process headers
        ArrayList headers = tableContents["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("{0} load error: headers not a hashtable", GetType());
            return;
        }
        int idIdx = ConfigManager.GetIndex(headers, "id");
        int nameIdx = ConfigManager.GetIndex(headers, "name");
        int descriptionIdx = ConfigManager.GetIndex(headers, "description");
        int itemCountIdx = ConfigManager.GetIndex(headers, "item_count");

        int[] effectElementIdx = new int[EFFECT_COUNT];
        effectElementIdx[0] = ConfigManager.GetIndex(headers, "benefit_id_1");
        effectElementIdx[1] = ConfigManager.GetIndex(headers, "benefit_id_2");
        effectElementIdx[2] = ConfigManager.GetIndex(headers, "benefit_id_3");
        effectElementIdx[3] = ConfigManager.GetIndex(headers, "benefit_id_4");
        effectElementIdx[4] = ConfigManager.GetIndex(headers, "benefit_id_5");

        int[] effectMultiplierIdx = new int[EFFECT_COUNT];
        effectMultiplierIdx[0] = ConfigManager.GetIndex(headers, "benefit_value_1");
        effectMultiplierIdx[1] = ConfigManager.GetIndex(headers, "benefit_value_2");
        effectMultiplierIdx[2] = ConfigManager.GetIndex(headers, "benefit_value_3");
        effectMultiplierIdx[3] = ConfigManager.GetIndex(headers, "benefit_value_4");
        effectMultiplierIdx[4] = ConfigManager.GetIndex(headers, "benefit_value_5");

        int[] conditionElementIdx = new int[EFFECT_COUNT];
        conditionElementIdx[0] = ConfigManager.GetIndex(headers, "condition_1");
        conditionElementIdx[1] = ConfigManager.GetIndex(headers, "condition_2");
        conditionElementIdx[2] = ConfigManager.GetIndex(headers, "condition_3");
        conditionElementIdx[3] = ConfigManager.GetIndex(headers, "condition_4");
        conditionElementIdx[4] = ConfigManager.GetIndex(headers, "condition_5");
        
        // process equipment
        tableContents.Remove("headers");
        EquipmentSet equipmentSet;
        foreach (var key in tableContents.Keys)
        {
            int internalID;
            equipmentSet = new EquipmentSet();

            // A key that doesn't parse as an int, such as "abc", skips the row; the key "42"
            // becomes internal ID 42.
            if (!int.TryParse(key.ToString(), out internalID))
            {
                continue;
            }

            ArrayList content = tableContents[key] as ArrayList;
            if (content == null)
            {
                continue;
            }

            equipmentSet.InternalID = internalID;
            equipmentSet.ID = ConfigManager.GetString(content, idIdx);
            equipmentSet.Name = I2.Loc.ScriptLocalization.Get(ConfigManager.GetString(content, nameIdx), true);
            equipmentSet.Description = I2.Loc.ScriptLocalization.Get(ConfigManager.GetString(content, descriptionIdx), true);
            equipmentSet.ItemCount = ConfigManager.GetInt(content, itemCountIdx);
            // A slot counts only when its benefit column is non-empty; that same column is then
            // read as an int for the effect.
            for (int i = 0; i < EFFECT_COUNT; ++i)
            {
                if (ConfigManager.GetString(content, effectElementIdx[i]).Length > 0)
                {
                    // An empty or unknown condition name skips the slot, as the skill levels table
                    // does, so the rest of the load goes on.
                    Effect.ConditionType condition;
                    // This parse ignores case, so a condition written in any letter case matches
                    // its enum name.
                    if (!Enum.TryParse(ConfigManager.GetString(content, conditionElementIdx[i]), true, out condition))
                    {
                        continue;
                    }
                    // The effect is tagged SourceType.Set, and its source is this set's own
                    // internal ID.
                    equipmentSet.Effects.Add(new Effect(
                        ConfigManager.GetInt(content, effectElementIdx[i]),
                        ConfigManager.GetFloat(content, effectMultiplierIdx[i]),
                        Effect.SourceType.Set,
                        equipmentSet.InternalID,
                        -1,
                        condition)
                    );
                }
            }

            Add(equipmentSet);
        }
    }

    /// <summary>
    /// Only the first set for a given internal ID is kept. If two sets share a string ID, the
    /// string map keeps the first one, and the later set can still be found by its internal ID.
    /// </summary>
    private void Add(EquipmentSet equipmentSet)
    {
        if (!EquipmentSets.ContainsKey(equipmentSet.InternalID))
        {
            EquipmentSets.Add(equipmentSet.InternalID, equipmentSet);

            if (!EquipmentSetIDs.ContainsKey(equipmentSet.ID))
            {
                EquipmentSetIDs.Add(equipmentSet.ID, equipmentSet.InternalID);
            }

            ConfigManager.inst.AddData(equipmentSet.InternalID, equipmentSet);
        }
    }

    /// <summary>
    /// Empties both local maps; entries already passed to ConfigManager.inst.AddData are not
    /// removed here.
    /// </summary>
    public void Clear()
    {
        if (EquipmentSets != null)
        {
            EquipmentSets.Clear();
        }
        if (EquipmentSetIDs != null)
        {
            EquipmentSetIDs.Clear();
        }
    }

    public EquipmentSet this[string ID]
    {
        get
        {
            return GetData(ID);
        }
    }

    public EquipmentSet this[int internalID]
    {
        get
        {
            return GetData(internalID);
        }
    }

    public bool Contains(string ID)
    {
        return EquipmentSetIDs.ContainsKey(ID);
    }

    public bool Contains(int internalID)
    {
        return EquipmentSets.ContainsKey(internalID);
    }

    private EquipmentSet GetData(int internalID)
    {
        if (EquipmentSets.ContainsKey(internalID))
        {
            return EquipmentSets[internalID];
        }

        return null;
    }

    /// <summary>
    /// Two-step lookup: string ID to internal ID, then internal ID to the set.
    /// </summary>
    private EquipmentSet GetData(string ID)
    {
        if (EquipmentSetIDs.ContainsKey(ID))
        {
            return EquipmentSets[EquipmentSetIDs[ID]];
        }

        return null;
    }

}
