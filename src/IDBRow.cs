using System.Collections;

/// <summary>
/// A row of a DB table, read from the server's row data.
/// </summary>
public interface IDBRow
{
    void Decode(Hashtable data);
}
