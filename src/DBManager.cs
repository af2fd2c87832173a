using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the DB tables and hands each the rows of a server payload by table name.
/// </summary>
public class DBManager
{
    public static DBManager inst = new DBManager();

    public DBTable<UserData> DB_User = new DBTable<UserData>("uid");
    public DBTable<AllianceData> DB_Alliance = new DBTable<AllianceData>("alliance_id");
    public DBTable<CityData> DB_City = new DBTable<CityData>("uid");

    private Dictionary<string, Action<ArrayList>> tables;

    public DBManager()
    {
        tables = new Dictionary<string, Action<ArrayList>>
        {
            { "user", DB_User.UpdateDatas },
            { "alliance", DB_Alliance.UpdateDatas },
            { "city", DB_City.UpdateDatas },
        };
    }

    public void UpdateDatas(Hashtable payload)
    {
        foreach (DictionaryEntry entry in payload)
        {
            Action<ArrayList> table;
            ArrayList rows = entry.Value as ArrayList;
            if (rows != null && tables.TryGetValue(entry.Key.ToString(), out table))
            {
                table(rows);
            }
            else
            {
                D.error("DBManager: no table {0}", entry.Key);
            }
        }
    }
}
