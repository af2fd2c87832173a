using System.Collections;
using DB;

/// <summary>
/// One hero card the player owns: its level and stars, the council post it comes from and whether
/// it holds that post now. The name and the level cap come from the hero's config.
/// </summary>
public class LegendCardData : IDBRow
{
    public long LegendId;
    public int OriginPosition;
    public int Level;
    public int Star;
    public bool PositionAssigned;

    public string HeroName
    {
        get
        {
            ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(LegendId);
            return info != null ? info.Name : "";
        }
    }

    public bool IsMaxLevel
    {
        get
        {
            ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(LegendId);
            return info != null && Level >= info.levelBenefitValue.Length;
        }
    }

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "legend_id", ref LegendId);
        DatabaseTools.UpdateData(data, "origin_position", ref OriginPosition);
        DatabaseTools.UpdateData(data, "level", ref Level);
        DatabaseTools.UpdateData(data, "star", ref Star);
        DatabaseTools.UpdateData(data, "assigned", ref PositionAssigned);
    }
}
