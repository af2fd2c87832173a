namespace DB
{
    /// <summary>
    /// The temple of an alliance in the alliance war.
    /// </summary>
    public class AllianceTempleData : AllianceWarBuildingData
    {
    }
}
