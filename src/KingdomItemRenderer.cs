/*
 * Renders one kingdom row of a kingdom-war list: name, countdown, special defence state, holding
 * alliance, occupation status, and goto/attack buttons. A SetData overload fills the labels and
 * subscribes Process to the Oscillator's per-second event. Process then refreshes the countdown,
 * button visibility and special state, and calls UpdateOccupyStatus on every tick. Clear removes
 * the subscription, and OnDisable calls it while the game engine is available.
 */
using UI;
using UnityEngine;

public class KingdomItemRenderer : MonoBehaviour
{
    public UILabel kindomName;
    public UILabel remainTime;
    public UILabel status;
    public UILabel specialState;
    public UILabel allianceName;
    public UILabel occupyStatus;
    public GameObject objGotoButton;
    public GameObject objAttackButton;
    /// <summary>
    /// Set only by the name/time overload, where it decides whether to subscribe; nothing here
    /// counts it down.
    /// </summary>
    private int _time;
    private KingdomWarActivityData.KingdomInfo _info;
    /// <summary>
    /// Seconds added to HoldDuration for a live hold; SetData(info) resets it to zero.
    /// </summary>
    private long _timer = 0;

    public void SetData(KingdomWarActivityData.KingdomInfo info)
    {
        _info = info;
        _timer = 0;
        kindomName.text = _info.KingdomName;
        remainTime.text = _info.GetContent();
        // The countdown text is filled but hidden here; Process still rewrites it every second.
        remainTime.gameObject.SetActive(false);
        if (_info.CanShowSpecialState)
        {
            Utils.SetActive(specialState.gameObject, true);
            specialState.text = GetSpecialState();
        }
        else
        {
            Utils.SetActive(specialState.gameObject, false);
        }
        if (string.IsNullOrEmpty(_info.AllianceNameWithAcronym))
        {
            allianceName.text = Utils.XLAT("alliance_warfare_nobody");
            // The 120/255 grey marks every "nobody" state in this row.
            allianceName.color = new Color(120.0f / 255f, 120.0f / 255f, 120.0f / 255f, 1f);
        }
        else
        {
            allianceName.text = string.Format("{0}.k{1}", _info.AllianceNameWithAcronym, _info.AllianceKingdomId);
        }
        UpdateOccupyStatus();
        // Removing before adding keeps a single subscription when a reused row receives SetData
        // again.
        Oscillator.Instance.secondEvent -= Process;
        Oscillator.Instance.secondEvent += Process;
    }

    private void UpdateOccupyStatus()
    {
        if (_info == null)
        {
            return;
        }
        // While fighting, the label shows hold progress; otherwise it shows the king's name or
        // "nobody".
        if (ActivityManager.Intance.kingdomWarData.IsFightingState)
        {
            if (_info.Occupy)
            {
                occupyStatus.text = Utils.XLAT("event_anniversary_championship_occupy_success_name");
                occupyStatus.color = new Color(0.26274509803921568627450980392157f, 0.70980392156862745098039215686275f, 0.17647058823529411764705882352941f, 1);
            }
            else if (_info.SubState == "occupy_other_protected" || _info.SubState == "normal")
            {
                if (!string.IsNullOrEmpty(_info.AllianceName))
                {
                    // The post-increment makes the first display use HoldDuration unchanged, then
                    // adds one second per call: with HoldDuration 100, SetData shows 100 and the
                    // next three ticks show 101, 102 and 103.
                    occupyStatus.text = Utils.FormatTime((_info.HoldDuration + _timer++), true, false, true);
                }
                else
                {
                    occupyStatus.text = Utils.XLAT("alliance_warfare_nobody");
                    occupyStatus.color = new Color(120.0f / 255f, 120.0f / 255f, 120.0f / 255f, 1f);
                }
            }
            else if (_info.HoldDuration > 0 && !string.IsNullOrEmpty(_info.AllianceName))
            {
                // Other sub-states show HoldDuration without adding the running counter.
                occupyStatus.text = Utils.FormatTime(_info.HoldDuration, true, false, true);
            }
            else
            {
                occupyStatus.text = Utils.XLAT("alliance_warfare_nobody");
                occupyStatus.color = new Color(120.0f / 255f, 120.0f / 255f, 120.0f / 255f, 1f);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(_info.KingName))
            {
                occupyStatus.text = Utils.XLAT("alliance_warfare_nobody");
                occupyStatus.color = new Color(120.0f / 255f, 120.0f / 255f, 120.0f / 255f, 1f);
            }
            else
            {
                occupyStatus.text = _info.KingName;
            }
        }
    }

    /// <summary>
    /// Gives empty text unless the kingdom is fighting; for recapture_protected, the remaining time
    /// is SubStateChangeTime minus the current server timestamp, so 3600 seconds left prints as a
    /// formatted hour above the situation text.
    /// </summary>
    private string GetSpecialState()
    {
        if (_info != null && _info.Status == "fighting")
        {
            if (_info.SubState == "occupy_other_protected")
                return Utils.XLAT("throne_invasion_defense_status");
            if (_info.SubState == "recapture_protected")
                return string.Format("{0}\n{1}", Utils.FormatTime(_info.SubStateChangeTime - NetServerTime.inst.ServerTimestamp, false, false, true), Utils.XLAT("throne_invasion_defense_situation_name"));
        }
        return string.Empty;
    }

    /// <summary>
    /// Countdown-only overload: it does not set _info, and status codes other than the two cases
    /// leave label visibility as it was.
    /// </summary>
    public void SetData(string name, int time, string statusCode)
    {
        kindomName.text = name;
        _time = time;
        remainTime.text = Utils.FormatTime(time, true, false, true);
        switch (statusCode)
        {
            case "unOpen":
                NGUITools.SetActive(remainTime.gameObject, true);
                NGUITools.SetActive(status.gameObject, false);
                break;
            case "fighting":
                NGUITools.SetActive(remainTime.gameObject, false);
                NGUITools.SetActive(status.gameObject, true);
                break;
        }
        // Only a positive time subscribes Process.
        if (_time > 0)
        {
            Oscillator.Instance.secondEvent -= Process;
            Oscillator.Instance.secondEvent += Process;
        }
    }

    public void OnGotoBtnPressed()
    {
        if (_info != null)
        {
            // Teleporting is refused while the player's city is in a pit world; the toast stays
            // for 3 seconds.
            bool isInPitWorld = MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K);

            if (isInPitWorld)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_throne_invasion_cannot_teleport"), null, 3f, false);
            }
            else
            {
                // Popups close before the map jumps to the target tile.
                UIManager.inst.CloseAllPopup(null);
                LPTile lPTile = new LPTile();
                lPTile.k = _info.KingdomId;
                // Every kingdom is opened at its wonder's tile.
                lPTile.x = WonderUtils.GetWonderLocation().X;
                lPTile.y = WonderUtils.GetWonderLocation().Y;
                LinkerHub.Instance.LHGotoTile(lPTile);
            }
        }
    }

    private void OnDisable()
    {
        if (GameEngine.IsAvailable)
        {
            Clear();
        }
    }

    public void Clear()
    {
        // Checking IsAvailable first avoids touching Instance when the Oscillator is unavailable.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
    }

    void Process(int time)
    {
        if (_info != null)
        {
            remainTime.text = _info.GetContent();
            // Buttons vary only for a fighting kingdom that is not the player's own world held by
            // the player's alliance; every other case shows goto and hides attack.
            if (_info.Status == "fighting" && (_info.KingdomId != PlayerData.inst.userData.world_id || PlayerData.inst.allianceData == null || !(_info.AllianceName == PlayerData.inst.allianceData.allianceName)))
            {
                if (_info.SubState == "recapture_protected" && _info.SubStateChangeTime - NetServerTime.inst.ServerTimestamp <= 0)
                {
                    // Hides the special state once recapture protection has run out; the text
                    // refresh below does not show it again.
                    specialState.gameObject.SetActive(false);
                }

                if (_info.IsInWar)
                {
                    // During war, goto appears for the player's own world and attack for any other
                    // world.
                    NGUITools.SetActive(objGotoButton, _info.KingdomId == PlayerData.inst.userData.world_id);
                    NGUITools.SetActive(objAttackButton, _info.KingdomId != PlayerData.inst.userData.world_id);
                }
                else
                {
                    // Outside war, goto appears only when the player's alliance holds the kingdom,
                    // and attack appears otherwise.
                    NGUITools.SetActive(objGotoButton, PlayerData.inst.allianceData != null && _info.AllianceName == PlayerData.inst.allianceData.allianceName);
                    NGUITools.SetActive(objAttackButton, PlayerData.inst.allianceData == null || _info.AllianceName != PlayerData.inst.allianceData.allianceName);
                }
            }
            else
            {
                NGUITools.SetActive(objGotoButton, true);
                NGUITools.SetActive(objAttackButton, false);
            }
            specialState.text = GetSpecialState();
        }
        // Runs even without _info, because UpdateOccupyStatus returns early in that case.
        UpdateOccupyStatus();
    }
}
