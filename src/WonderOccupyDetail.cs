using System.Collections;
using DB;
using UnityEngine;

/// <summary>
/// The occupy tab of the wonder state popup: the site's troop capacity, from its load reply.
/// </summary>
public class WonderOccupyDetail : MonoBehaviour
{
    public UILabel capacity;

    public void SetData(StateUIBaseData data, object payload)
    {
        long value = 0;
        DatabaseTools.UpdateData(payload as Hashtable, "capacity", ref value);
        capacity.text = Utils.FormatThousands(value.ToString());
    }

    public void Clear()
    {
        capacity.text = string.Empty;
    }
}
