using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// A table of server rows, keyed by one column of the row. Each row given is decoded into the
/// row kept under its key (a new one the first time); onDataChanged is raised for each once the
/// returned notice runs, so that every table of a payload is filled before anyone hears of it.
/// </summary>
public class DBTable<T> where T : IDBRow, new()
{
    private string keyName;
    private Dictionary<long, T> datas = new Dictionary<long, T>();

    public event Action<T> onDataChanged;

    public DBTable(string keyName)
    {
        this.keyName = keyName;
    }

    public Dictionary<long, T>.ValueCollection Values
    {
        get { return datas.Values; }
    }

    public T Get(long key)
    {
        T data;
        datas.TryGetValue(key, out data);
        return data;
    }

    public void Remove(long key)
    {
        datas.Remove(key);
    }

    public Action UpdateDatas(ArrayList rows)
    {
        List<T> changed = new List<T>();
        foreach (object row in rows)
        {
            Hashtable source = row as Hashtable;
            long key = 0;
            if (!DatabaseTools.UpdateData(source, keyName, ref key))
            {
                D.error("{0}: a row without {1}", GetType(), keyName);
                continue;
            }
            T data;
            if (!datas.TryGetValue(key, out data))
            {
                data = new T();
                datas.Add(key, data);
            }
            data.Decode(source);
            changed.Add(data);
        }
        return () =>
        {
            foreach (T data in changed)
            {
                if (onDataChanged != null)
                {
                    onDataChanged(data);
                }
            }
        };
    }
}
