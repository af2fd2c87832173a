/// <summary>
/// The alliance war's figures for the player: the score one ore brings per settlement and the
/// share of a mine's ore carried off per robbing interval, both from the game config.
/// </summary>
public class AllianceWarPayload
{
    private static AllianceWarPayload instance;

    public static AllianceWarPayload Instance
    {
        get
        {
            if (instance == null)
                instance = new AllianceWarPayload();
            return instance;
        }
    }

    public double ScorePerOre
    {
        get
        {
            return ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_score_per_ore", 0);
        }
    }

    public double OreRobbingRate
    {
        get
        {
            return ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_robbing_rate", 0);
        }
    }
}
