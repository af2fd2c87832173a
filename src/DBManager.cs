using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the DB tables and hands each the rows of a server payload by table name; the tables
/// raise onDataChanged once the whole payload is in.
/// </summary>
public class DBManager
{
    public static DBManager inst = new DBManager();

    public DBTable<UserData> DB_User = new DBTable<UserData>("uid");
    public DBTable<AllianceData> DB_Alliance = new DBTable<AllianceData>("alliance_id");
    public DBTable<CityData> DB_City = new DBTable<CityData>("uid");
    public DBTable<AllianceGiftData> DB_AllianceGift = new DBTable<AllianceGiftData>("gift_id");
    public DBTable<UserAllianceGiftData> DB_UserAllianceGift = new DBTable<UserAllianceGiftData>("gift_id");
    public DBAllianceFortressTable DB_AllianceFortress = new DBAllianceFortressTable();
    public DBAllianceTempleTable DB_AllianceTemple = new DBAllianceTempleTable();
    public DBLegendCardTable DB_LegendCard = new DBLegendCardTable();
    public DBTable<DB.WonderData> DB_Wonder = new DBTable<DB.WonderData>("world_id");
    public DBWonderTowerTable DB_WonderTower = new DBWonderTowerTable();
    public DBMarchTable DB_March = new DBMarchTable();

    private Dictionary<string, Func<ArrayList, Action>> tables;

    public DBManager()
    {
        tables = new Dictionary<string, Func<ArrayList, Action>>
        {
            { "user", DB_User.UpdateDatas },
            { "alliance", DB_Alliance.UpdateDatas },
            { "city", DB_City.UpdateDatas },
            { "alliance_gift", DB_AllianceGift.UpdateDatas },
            { "user_alliance_gift", DB_UserAllianceGift.UpdateDatas },
            { "alliance_fortress", DB_AllianceFortress.UpdateDatas },
            { "alliance_temple", DB_AllianceTemple.UpdateDatas },
            { "legend_card", DB_LegendCard.UpdateDatas },
            { "wonder", DB_Wonder.UpdateDatas },
            { "wonder_tower", DB_WonderTower.UpdateDatas },
            { "march", DB_March.UpdateDatas },
        };
    }

    public void UpdateDatas(Hashtable payload)
    {
        List<Action> notices = new List<Action>();
        foreach (DictionaryEntry entry in payload)
        {
            Func<ArrayList, Action> table;
            ArrayList rows = entry.Value as ArrayList;
            if (rows != null && tables.TryGetValue(entry.Key.ToString(), out table))
            {
                notices.Add(table(rows));
            }
            else
            {
                D.error("DBManager: no table {0}", entry.Key);
            }
        }
        foreach (Action notice in notices)
        {
            notice();
        }
    }
}
