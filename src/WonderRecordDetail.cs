using DB;
using UnityEngine;

/// <summary>
/// The record tab of the wonder state popup: how long the owning alliance has held the site, or
/// nobody.
/// </summary>
public class WonderRecordDetail : MonoBehaviour
{
    public UILabel holdTime;

    public void SetData(StateUIBaseData data)
    {
        WonderData record = data.Data as WonderData;
        if (record == null || record.OWNER_ALLIANCE_ID <= 0)
        {
            holdTime.text = Utils.XLAT("alliance_warfare_nobody");
        }
        else
        {
            holdTime.text = Utils.FormatTime(NetServerTime.inst.ServerTimestamp - record.HoldStartTime, true, false, true);
        }
    }

    public void Clear()
    {
        holdTime.text = string.Empty;
    }
}
