/*
 * Builds config tables from server-shaped data and checks the typed rows: BuildDB sends a table
 * name to the matching DB_ collection, and each row can be found by its string id and by its
 * numeric internal key. Cells arrive as strings and are parsed into typed fields, with defaults
 * for empty or absent cells and filtering of benefit conditions. Further tests cover the per-type
 * reflection cache and string condition parsing. The assembly attribute turns off parallel test
 * runs, because tests share static state such as ConfigManager.inst and Console.Error.
 */
using System;
using System.Collections;
using System.IO;
using MsgPack;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConfigTests
{
    // A config table as the server sends it: "headers" plus rows keyed by internal id.
    internal static Hashtable Table(string[] headers, params object[] rows)
    {
        Hashtable table = new Hashtable { { "headers", new ArrayList(headers) } };
        // Rows come as pairs of internal key and cell array, and the key is stored as a string as
        // the server sends it. An odd number of arguments throws when the last pair is read.
        for (int i = 0; i < rows.Length; i += 2)
        {
            table[rows[i].ToString()] = new ArrayList((object[])rows[i + 1]);
        }
        return table;
    }

    [Fact]
    public void TablesGivenByNameAreBuiltAndFoundByBothIds()
    {
        ConfigManager config = new ConfigManager();
        // Built tables read ConfigManager.inst, for example a skill level takes its name from
        // DB_Skills through skill_id 9. So it is set before any BuildDB call.
        ConfigManager.inst = config;
        // Every cell is a string. priority "3" parses to 3, visible "1" to true and
        // benefit_value_1 "0.5" to the first effect's value.
        config.BuildDB("buff", Table(new[] { "id", "loc_name_id", "priority", "benefit_id_1", "benefit_value_1", "visible" },
            7, new object[] { "buff_speed", "buff_speed_name", "3", "12", "0.5", "1" }));
        config.BuildDB("equipment_set", Table(new[] { "id", "item_count", "benefit_id_1", "benefit_value_1", "condition_1" },
            8, new object[] { "set_a", "4", "5", "1.5", "all" }));
        config.BuildDB("skill", Table(new[] { "id", "image" }, 9, new object[] { "skill_fire", "fire.png" }));
        config.BuildDB("skill_level", Table(new[] { "id", "skill_id", "level", "req_id_1", "benefit_id_1", "benefit_value_1", "condition_1" },
            10, new object[] { "skill_fire_1", "9", "1", "0", "3", "2", "all" }));
        config.BuildDB("gambling_chest", Table(new[] { "id", "quality_1_chance" }, 11, new object[] { "chest", "0.25" }));
        config.BuildDB("combat_effectiveness", Table(new[] { "id", "infantry_t1", "priority_1" }, 12, new object[] { "ce", "1.5", "p" }));
        config.BuildDB("alliance_gift", Table(new[] { "gift_level", "gift_wood" }, 13, new object[] { "2", "wood" }));
        config.BuildDB("stats", Table(new[] { "id" }, 14, new object[] { StatEvents.UnitKilled }));

        Buff buff = config.DB_Buffs.GetData("buff_speed");
        Assert.Same(buff, config.DB_Buffs.GetData(7));
        Assert.Equal(3, buff.Priority);
        Assert.True(buff.Visible);
        Assert.Equal(0.5f, buff.Effects[0].Value);
        Assert.Equal(4, config.DB_EquipmentSets["set_a"].ItemCount);
        Assert.Single(config.DB_EquipmentSets[8].Effects);
        Assert.Equal("fire.png", config.DB_Skills["skill_fire"].Image);
        SkillLevelData level = config.DB_SkillLevels["skill_fire_1"];
        Assert.Same(level, config.DB_SkillLevels[10]);
        Assert.Equal(config.DB_Skills[9].Name, level.Name);
        // A req_id_1 of "0" produces no required skill levels.
        Assert.Empty(level.RequiredSkillLevels);
        Assert.Equal(0.25, config.DB_GamblingChest.GetData(11).QualityChance1);
        Assert.Equal(1.5, config.DB_Combat_Effectiveness.GetData("ce").INFANTRY_T1);
        Assert.Equal(2, config.DB_Alliance_Gift.GetData(13).Gift_Level);
        EventData byText, byId;
        Assert.True(config.DB_StatEvents.TryGetEvenData(StatEvents.UnitKilled, out byText));
        Assert.True(config.DB_StatEvents.TryGetEvenData(14, out byId));
        Assert.Same(byText, byId);
    }

    [Fact]
    public void TableWithoutHeadersLogsAndLoadsNothing()
    {
        ConfigManager config = new ConfigManager();
        ConfigManager.inst = config;
        StringWriter log = new StringWriter();
        TextWriter old = Console.Error;
        // Captures what BuildDB logs. The finally block puts stderr back for later tests even if
        // BuildDB throws.
        Console.SetError(log);
        try
        {
            Hashtable rows = new Hashtable { { "7", new ArrayList { "buff_speed" } } };
            config.BuildDB("buff", rows);
        }
        finally
        {
            Console.SetError(old);
        }
        // The log names the config class, ConfigBuffs, for the table that had no headers.
        Assert.Contains("ConfigBuffs", log.ToString());
        Assert.Empty(config.DB_Buffs.Values);
    }

    [Fact]
    public void FirstRowOfAnInternalIdWinsAndMissingCellsReadEmpty()
    {
        ConfigManager config = new ConfigManager();
        ConfigManager.inst = config;
        Hashtable table = Table(new[] { "id", "priority" }, 7, new object[] { "first", "" });
        // Building the same internal id twice keeps the first row. The second row's string id is
        // not registered either, so GetData("second") is null.
        config.DB_Buffs.BuildDB(table);
        config.DB_Buffs.BuildDB(Table(new[] { "id", "priority" }, 7, new object[] { "second", "5" }));
        Buff buff = config.DB_Buffs.GetData(7);
        Assert.Equal("first", buff.ID);
        // An empty cell reads as 0, the absent description column as "" and the absent visible
        // column as false.
        Assert.Equal(0, buff.Priority);
        Assert.Equal("", buff.Description);
        Assert.False(buff.Visible);
        Assert.Null(config.DB_Buffs.GetData("second"));
    }

    [Fact]
    public void SkillLevelEffectsNeedAnExactConditionNameSetEffectsAKnownOne()
    {
        ConfigManager config = new ConfigManager();
        ConfigManager.inst = config;
        // For skill levels, condition "ALL" drops its effect and only the exact "all" is kept.
        config.BuildDB("skill_level", Table(new[] { "id", "skill_id", "benefit_id_1", "condition_1", "benefit_id_2", "condition_2" },
            10, new object[] { "lv", "9", "3", "ALL", "4", "all" }));
        Effect effect = Assert.Single(config.DB_SkillLevels[10].Effects);
        Assert.Equal(4, effect.BenefitId);
        // For equipment sets, the empty condition drops its effect while "ALL" is accepted.
        config.BuildDB("equipment_set", Table(new[] { "id", "benefit_id_1", "condition_1", "benefit_id_2", "condition_2" },
            8, new object[] { "set_a", "3", "", "4", "ALL" }));
        Assert.Equal(4, Assert.Single(config.DB_EquipmentSets[8].Effects).BenefitId);
    }

    /// <summary>
    /// One property and one private field. Both appear in the cache's FieldMap under their declared
    /// names.
    /// </summary>
    private class Sample
    {
        public int Count { get; set; }
        private string name;
    }

    [Fact]
    public void ReflectionCacheMapsFieldsOncePerType()
    {
        ReflectionCacheEntry entry = ReflectionCache.Lookup(typeof(Sample));
        // The keys go into a SortedSet so the check does not depend on reflection order.
        Assert.Equal(new[] { "Count", "name" }, new System.Collections.Generic.SortedSet<string>(entry.FieldMap.Keys));
        // A second lookup returns the cached entry. After RemoveCache a new entry is built.
        Assert.Same(entry, ReflectionCache.Lookup(typeof(Sample)));
        ReflectionCache.RemoveCache(typeof(Sample));
        Assert.NotSame(entry, ReflectionCache.Lookup(typeof(Sample)));
    }

    [Fact]
    public void StringConditionGivesParsedString()
    {
        StringABCondtion condition = new StringABCondtion("a");
        condition.Parse("b");
        // ConditionValue gives the parsed value, not the one passed to the constructor.
        Assert.Equal("b", condition.ConditionValue());
    }
}
