/*
 * Reads the hero table into records sorted by internal id. The column indexes, including four runs
 * of numbered columns, are found once from the headers. Every row then maps those same index lists
 * to arrays, so all heroes get arrays of equal length. GetParliamentHerosBySuit scans the sorted
 * records, and ConfigParliamentSuitGroup reuses NumberedColumns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// The council heroes, by internal id. Lists are numbered columns: level_benefit_value_1 ...,
/// star_benefit_1 ..., star_requirement_1 ..., star_benefit_value_1 ...
/// </summary>
public class ConfigParliamentHero
{
    private SortedDictionary<long, ParliamentHeroInfo> datas = new SortedDictionary<long, ParliamentHeroInfo>();

    public void BuildDB(object res)
    {
        Hashtable _res = res as Hashtable;
        ArrayList headers = _res == null ? null : _res["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("The Config({0}) load error ; res or its headers missing", GetType());
            return;
        }
        int columnloc_name_id = ConfigManager.GetIndex(headers, "loc_name_id");
        int columnquality = ConfigManager.GetIndex(headers, "quality");
        int columnchip_item = ConfigManager.GetIndex(headers, "chip_item");
        int columnlevel_benefit = ConfigManager.GetIndex(headers, "level_benefit");
        int columnsuit_group = ConfigManager.GetIndex(headers, "suit_group");
        int[] levelValues = NumberedColumns(headers, "level_benefit_value_");
        // Headers are matched exactly, so "star_benefit_value_1" is never taken as a
        // "star_benefit_" column.
        int[] starBenefits = NumberedColumns(headers, "star_benefit_");
        int[] starRequirements = NumberedColumns(headers, "star_requirement_");
        int[] starValues = NumberedColumns(headers, "star_benefit_value_");
        // This removes the headers from the caller's hashtable.
        _res.Remove("headers");
        foreach (object key in _res.Keys)
        {
            int internalId;
            ArrayList row = _res[key] as ArrayList;
            // The first row read for each internal id is kept, and later duplicates are skipped.
            if (!int.TryParse(key.ToString(), out internalId) || row == null || datas.ContainsKey(internalId))
            {
                continue;
            }
            ParliamentHeroInfo data = new ParliamentHeroInfo();
            data.internalId = internalId;
            data.Name = ScriptLocalization.Get(ConfigManager.GetString(row, columnloc_name_id), true);
            data.quality = ConfigManager.GetInt(row, columnquality);
            // These ids are read through GetDouble and cast to long, not through GetInt's int
            // cast.
            data.chipItem = (long)ConfigManager.GetDouble(row, columnchip_item);
            data.levelBenefit = (long)ConfigManager.GetDouble(row, columnlevel_benefit);
            data.heroSuitGroup = (long)ConfigManager.GetDouble(row, columnsuit_group);
            // Entry i is the cell at the i-th numbered column, and a blank cell reads as 0. For
            // example, if level_benefit_value_1 and _2 are columns 5 and 6, the array holds those
            // two cells as floats.
            data.levelBenefitValue = Array.ConvertAll(levelValues, i => ConfigManager.GetFloat(row, i));
            data.AllStarBenefit = Array.ConvertAll(starBenefits, i => (long)ConfigManager.GetDouble(row, i));
            data.AllStarRequirement = Array.ConvertAll(starRequirements, i => ConfigManager.GetInt(row, i));
            data.AllStarBenefitValue = Array.ConvertAll(starValues, i => ConfigManager.GetFloat(row, i));
            datas.Add(internalId, data);
            ConfigManager.inst.AddData(internalId, data);
        }
    }

    /// <summary>
    /// The columns prefix + 1, prefix + 2 ... up to the first one missing.
    /// </summary>
    internal static int[] NumberedColumns(ArrayList headers, string prefix)
    {
        List<int> columns = new List<int>();
        // This tries prefix+1, prefix+2 and so on until a lookup returns -1. If the headers hold
        // _1, _2 and _4, the result is only the indexes of _1 and _2. If _1 is missing, the result
        // is empty.
        for (int index; (index = ConfigManager.GetIndex(headers, prefix + (columns.Count + 1))) >= 0;)
        {
            columns.Add(index);
        }
        return columns.ToArray();
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public ParliamentHeroInfo Get(long internalId)
    {
        ParliamentHeroInfo data;
        datas.TryGetValue(internalId, out data);
        return data;
    }

    /// <summary>
    /// The set's members, by internal id.
    /// </summary>
    public List<ParliamentHeroInfo> GetParliamentHerosBySuit(int suitGroupId)
    {
        List<ParliamentHeroInfo> heroes = new List<ParliamentHeroInfo>();
        // The values are enumerated in sorted key order, so the returned members are in ascending
        // internal id.
        foreach (ParliamentHeroInfo data in datas.Values)
        {
            if (data.heroSuitGroup == suitGroupId)
            {
                heroes.Add(data);
            }
        }
        return heroes;
    }
}
