using System;

/// <summary>
/// The user table: its onDataChanged tells the uid of each user row that changed.
/// </summary>
public class DBUserTable : DBTable<UserData>
{
    public new event Action<long> onDataChanged;

    public DBUserTable() : base("uid")
    {
        base.onDataChanged += data =>
        {
            if (onDataChanged != null)
            {
                onDataChanged(data.uid);
            }
        };
    }
}
