/*
 * Loads gambling chest rows from a parsed table into a dictionary keyed by integer internal ID.
 * Each chest holds a string ID and six quality chance values read as doubles. BuildDB reads column
 * positions from the "headers" list, removes that entry from the caller's Hashtable, and then
 * converts each row whose key parses as an int. Unlike the other config tables here, chests are
 * neither indexed by string ID nor registered with ConfigManager.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One chest row. The six chance fields keep the table's values as read, with no checks on range or
/// sum.
/// </summary>
public class GamblingChest
{
    public int InternalID;
    public string ID;
    public double QualityChance1;
    public double QualityChance2;
    public double QualityChance3;
    public double QualityChance4;
    public double QualityChance5;
    public double QualityChance6;
}

public class ConfigGamblingChest
{
    private Dictionary<int, GamblingChest> m_ChestDict = new Dictionary<int, GamblingChest>();

    public ConfigGamblingChest()
    {
    }

    public void BuildDB(object result)
    {
        Hashtable tableContents = result as Hashtable;

        if (tableContents == null)
        {
            D.error("The Config({0}) load error ; res is not a hashtable or not exsit", GetType());
            return;
        }
        ArrayList headerIndex = tableContents["headers"] as ArrayList;
        if (headerIndex == null)
        {
            D.error("The Config({0}) load error ; headers is not a hashtable or not exsit", GetType());
            return;
        }

        int idIdx = ConfigManager.GetIndex(headerIndex, "id");
        int equipIdx = ConfigManager.GetIndex(headerIndex, "equip_type");
        int qualityChance1 = ConfigManager.GetIndex(headerIndex, "quality_1_chance");
        int qualityChance2 = ConfigManager.GetIndex(headerIndex, "quality_2_chance");
        int qualityChance3 = ConfigManager.GetIndex(headerIndex, "quality_3_chance");
        int qualityChance4 = ConfigManager.GetIndex(headerIndex, "quality_4_chance");
        int qualityChance5 = ConfigManager.GetIndex(headerIndex, "quality_5_chance");
        int qualityChance6 = ConfigManager.GetIndex(headerIndex, "quality_6_chance");

        tableContents.Remove("headers");

        foreach (var key in tableContents.Keys)
        {
            GamblingChest chest = new GamblingChest();

            // should be int
            if (!int.TryParse(key.ToString(), out chest.InternalID))
            {
                continue;
            }

            ArrayList content = tableContents[key] as ArrayList;
            if (content == null)
            {
                continue;
            }

            chest.ID = ConfigManager.GetString(content, idIdx);
            chest.QualityChance1 = ConfigManager.GetDouble(content, qualityChance1);
            chest.QualityChance2 = ConfigManager.GetDouble(content, qualityChance2);
            chest.QualityChance3 = ConfigManager.GetDouble(content, qualityChance3);
            chest.QualityChance4 = ConfigManager.GetDouble(content, qualityChance4);
            chest.QualityChance5 = ConfigManager.GetDouble(content, qualityChance5);
            chest.QualityChance6 = ConfigManager.GetDouble(content, qualityChance6);

            // Dictionary.Add throws ArgumentException if this internal ID is already present, for
            // instance when BuildDB runs again without Clear.
            m_ChestDict.Add(chest.InternalID, chest);
        }
    }

    /// <summary>
    /// Live view of the stored chests; it changes when BuildDB or Clear runs.
    /// </summary>
    public Dictionary<int, GamblingChest>.ValueCollection Values
    {
        get { return m_ChestDict.Values; }
    }

    public void Clear()
    {
        if (m_ChestDict != null) m_ChestDict.Clear();
    }

    /// <summary>
    /// Returns null when the ID is missing, since TryGetValue leaves data at its default.
    /// </summary>
    public GamblingChest GetData(int internalId)
    {
        GamblingChest data = null;
        m_ChestDict.TryGetValue(internalId, out data);

        return data;
    }
}
