/*
 * Keeps one shared registry of config tables. Each table object's BuildDB is reachable by table
 * name, and a flat map holds rows from all tables by internal id. The loaders write rows through
 * ConfigManager.inst.AddData, so rows land in the shared instance. The static Get helpers turn a
 * header name into a column index and read cells as text or numbers, with empty or zero for
 * missing cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Holds every config table. A table given by its name is handed to its loader's BuildDB; the
/// loaders hand each row back through AddData, which keeps it by internal id.
/// </summary>
public class ConfigManager
{
    public static ConfigManager inst = new ConfigManager();

    public ConfigBuffs DB_Buffs = new ConfigBuffs();
    public ConfigEquipmentSets DB_EquipmentSets = new ConfigEquipmentSets();
    public ConfigSkills DB_Skills = new ConfigSkills();
    public ConfigSkillLevels DB_SkillLevels = new ConfigSkillLevels();
    public ConfigGamblingChest DB_GamblingChest = new ConfigGamblingChest();
    public ConfigCombat_Effectiveness DB_Combat_Effectiveness = new ConfigCombat_Effectiveness();
    public ConfigAlliance_Gift DB_Alliance_Gift = new ConfigAlliance_Gift();
    public StatEvents DB_StatEvents = new StatEvents();
    public ConfigGameConfig DB_GameConfig = new ConfigGameConfig();
    public ConfigItems DB_Items = new ConfigItems();
    public ConfigGift_Type DB_Gift_Type = new ConfigGift_Type();
    public ConfigGift_Level DB_Gift_Level = new ConfigGift_Level();
    public ConfigAllianceWarRewards DB_AllianceWarRewards = new ConfigAllianceWarRewards();
    public ConfigAnniversary2RankRewards DB_Anniversary2RankRewards = new ConfigAnniversary2RankRewards();
    /// <summary>
    /// Two fields share the type ConfigScoreRewards, but each is its own object, so the two score
    /// tables stay apart.
    /// </summary>
    public ConfigScoreRewards DB_AllianceWarScoreReward = new ConfigScoreRewards();
    public ConfigAnniversary2ScoreRewards DB_Anniversary2ScoreRewards = new ConfigAnniversary2ScoreRewards();
    public ConfigParliament DB_Parliament = new ConfigParliament();
    public ConfigParliamentHero DB_ParliamentHero = new ConfigParliamentHero();
    public ConfigParliamentSuitGroup DB_ParliamentSuitGroup = new ConfigParliamentSuitGroup();
    public ConfigProperties DB_Properties = new ConfigProperties();
    public ConfigScoreRewards DB_WonderScoreRewards = new ConfigScoreRewards();
    public ConfigMerlinTrialsGroup DB_MerlinTrialsGroup = new ConfigMerlinTrialsGroup();
    public ConfigMerlinTrialsMain DB_MerlinTrialsMain = new ConfigMerlinTrialsMain();
    public ConfigMerlinTrialsLayer DB_MerlinTrialsLayer = new ConfigMerlinTrialsLayer();
    public ConfigAllianceBuildings DB_AllianceBuildings = new ConfigAllianceBuildings();
    public ConfigAllianceWarfareInitBenefit DB_AllianceWarfareInitBenefit = new ConfigAllianceWarfareInitBenefit();

    /// <summary>
    /// The map is built in the constructor, which runs after the field initializers, so each method
    /// group binds to a table object that already exists.
    /// </summary>
    private Dictionary<string, Action<object>> loaders;
    /// <summary>
    /// One map serves every table, and AddData overwrites, so a later row with the same internal id
    /// from any table replaces the earlier one.
    /// </summary>
    private Dictionary<int, object> datas = new Dictionary<int, object>();

    public ConfigManager()
    {
        loaders = new Dictionary<string, Action<object>>
        {
            { "buff", DB_Buffs.BuildDB },
            { "equipment_set", DB_EquipmentSets.BuildDB },
            { "skill", DB_Skills.BuildDB },
            { "skill_level", DB_SkillLevels.BuildDB },
            { "gambling_chest", DB_GamblingChest.BuildDB },
            { "combat_effectiveness", DB_Combat_Effectiveness.BuildDB },
            { "alliance_gift", DB_Alliance_Gift.BuildDB },
            { "stats", DB_StatEvents.BuildDB },
            { "game_config", DB_GameConfig.BuildDB },
            { "item", DB_Items.BuildDB },
            { "gift_type", DB_Gift_Type.BuildDB },
            { "gift_level", DB_Gift_Level.BuildDB },
            { "alliance_war_rewards", DB_AllianceWarRewards.BuildDB },
            { "anniversary2_rank_rewards", DB_Anniversary2RankRewards.BuildDB },
            { "alliance_war_score_reward", DB_AllianceWarScoreReward.BuildDB },
            { "anniversary2_score_rewards", DB_Anniversary2ScoreRewards.BuildDB },
            { "parliament", DB_Parliament.BuildDB },
            { "parliament_hero", DB_ParliamentHero.BuildDB },
            { "parliament_suit_group", DB_ParliamentSuitGroup.BuildDB },
            { "properties", DB_Properties.BuildDB },
            { "wonder_score_rewards", DB_WonderScoreRewards.BuildDB },
            { "merlin_trials_group", DB_MerlinTrialsGroup.BuildDB },
            { "merlin_trials_main", DB_MerlinTrialsMain.BuildDB },
            { "merlin_trials_layer", DB_MerlinTrialsLayer.BuildDB },
            { "alliance_building", DB_AllianceBuildings.BuildDB },
            { "alliance_warfare_init_benefit", DB_AllianceWarfareInitBenefit.BuildDB },
        };
    }

    public ICollection<string> TableNames
    {
        // This is the map's live key collection, one name per loader.
        get { return loaders.Keys; }
    }

    /// <summary>
    /// Builds the table of that name from its data; an unknown name is logged.
    /// </summary>
    public void BuildDB(string tableName, object res)
    {
        Action<object> loader;
        if (loaders.TryGetValue(tableName, out loader))
        {
            loader(res);
        }
        else
        {
            D.error("Unknown config table {0}", tableName);
        }
    }

    public void AddData(int internalId, object data)
    {
        datas[internalId] = data;
    }

    /// <summary>
    /// The first matching header wins, and -1 means absent. A null headers list throws, which is
    /// why the loaders check headers before calling this.
    /// </summary>
    public static int GetIndex(ArrayList headers, string name)
    {
        for (int i = 0; i < headers.Count; i++)
        {
            if (headers[i] != null && headers[i].ToString() == name)
            {
                return i;
            }
        }
        return -1;
    }

    public static string GetString(ArrayList row, int index)
    {
        // Out-of-range indexes (including -1), null rows and null cells all read as "", which the
        // numeric getters then turn into 0.
        if (row == null || index < 0 || index >= row.Count || row[index] == null)
        {
            return "";
        }
        // The invariant culture formats numbers with a '.' decimal point on every machine, which
        // matches the parsing in GetDouble.
        return Convert.ToString(row[index], CultureInfo.InvariantCulture);
    }

    public static int GetInt(ArrayList row, int index)
    {
        // The cast truncates toward zero, so "3.7" gives 3 and "-3.7" gives -3.
        return (int)GetDouble(row, index);
    }

    public static float GetFloat(ArrayList row, int index)
    {
        return (float)GetDouble(row, index);
    }

    public static double GetDouble(ArrayList row, int index)
    {
        double value;
        // A failed parse leaves value at 0, so "" or "abc" reads as 0. NumberStyles.Float also
        // accepts forms like "1e3", which gives 1000.
        double.TryParse(GetString(row, index), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static bool GetBool(ArrayList row, int index)
    {
        string text = GetString(row, index);
        bool value;
        // "true" or "False" in any letter case parse directly. Otherwise any nonzero number is
        // true, so "1" and "0.5" are true, and "0", "" and unparsable text are false.
        if (bool.TryParse(text, out value))
        {
            return value;
        }
        return GetDouble(row, index) != 0;
    }
}
