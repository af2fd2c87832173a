using DB;

/// <summary>
/// The alliances' fortresses, keyed by fortress_id (an alliance has several).
/// </summary>
public class DBAllianceFortressTable : DBTable<AllianceFortressData>
{
    public DBAllianceFortressTable() : base("fortress_id")
    {
    }
}
