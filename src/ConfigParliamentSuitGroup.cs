/*
 * Reads the suit group table into set records keyed by internal id, each with a localized name and
 * four tier arrays. Each run of numbered columns is found once with
 * ConfigParliamentHero.NumberedColumns. Rows whose key is not an integer, or whose id was already
 * read, are skipped. Get returns null for an unknown id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// The council hero sets, by internal id. Tiers are numbered columns: suit_benefit_1 ...,
/// suit_benefit_value_1 ..., suit_requirement_1 ..., suit_star_requirement_1 ...
/// </summary>
public class ConfigParliamentSuitGroup
{
    private Dictionary<long, ParliamentSuitGroupInfo> datas = new Dictionary<long, ParliamentSuitGroupInfo>();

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
        // Exact header matching keeps suit_benefit_N and suit_benefit_value_N apart, even though
        // one prefix starts the other.
        int[] benefits = ConfigParliamentHero.NumberedColumns(headers, "suit_benefit_");
        int[] values = ConfigParliamentHero.NumberedColumns(headers, "suit_benefit_value_");
        int[] requirements = ConfigParliamentHero.NumberedColumns(headers, "suit_requirement_");
        int[] starRequirements = ConfigParliamentHero.NumberedColumns(headers, "suit_star_requirement_");
        // This removes the headers from the caller's hashtable.
        _res.Remove("headers");
        foreach (object key in _res.Keys)
        {
            int internalId;
            ArrayList row = _res[key] as ArrayList;
            if (!int.TryParse(key.ToString(), out internalId) || row == null || datas.ContainsKey(internalId))
            {
                continue;
            }
            ParliamentSuitGroupInfo data = new ParliamentSuitGroupInfo();
            data.internalId = internalId;
            data.Name = ScriptLocalization.Get(ConfigManager.GetString(row, columnloc_name_id), true);
            // Index i in each array is tier i+1. The arrays can differ in length if one numbered
            // run stops earlier than another.
            data.AllSuitBenefit = Array.ConvertAll(benefits, i => (long)ConfigManager.GetDouble(row, i));
            data.AllSuitBenefitValue = Array.ConvertAll(values, i => ConfigManager.GetFloat(row, i));
            // Both requirement arrays read through GetInt, so "2.5" becomes 2.
            data.AllSuitRequirement = Array.ConvertAll(requirements, i => ConfigManager.GetInt(row, i));
            data.AllSuitStarRequirement = Array.ConvertAll(starRequirements, i => ConfigManager.GetInt(row, i));
            datas.Add(internalId, data);
            // The set also goes into ConfigManager's shared map, where a row from another table
            // with the same internal id would replace it.
            ConfigManager.inst.AddData(internalId, data);
        }
    }

    public ParliamentSuitGroupInfo Get(long id)
    {
        ParliamentSuitGroupInfo data;
        datas.TryGetValue(id, out data);
        return data;
    }
}
