namespace DB
{
    /// <summary>
    /// A fortress of an alliance in the alliance war.
    /// </summary>
    public class AllianceFortressData : AllianceWarBuildingData
    {
    }
}
