/// <summary>
/// The player: uid from the login reply; the user, alliance and city rows from DBManager.
/// </summary>
public class PlayerData
{
    public static PlayerData inst = new PlayerData();

    public long uid;

    public UserData userData
    {
        get { return DBManager.inst.DB_User.Get(uid); }
    }

    public long allianceId
    {
        get { return userData != null ? userData.allianceId : 0; }
    }

    public AllianceData allianceData
    {
        get { return DBManager.inst.DB_Alliance.Get(allianceId); }
    }

    public CityData CityData
    {
        get { return DBManager.inst.DB_City.Get(uid); }
    }
}
