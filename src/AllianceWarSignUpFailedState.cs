/*
 * Shows that the alliance failed to sign up, with a countdown to the event close time. It never
 * requests data when shown.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class AllianceWarSignUpFailedState : AllianceWarBaseState
{
    public UILabel failedDescription;

    private const string SIGNUP_FAILED = "alliance_warfare_unregistered_notice";

    public override void Show(bool requestData)
    {
        base.Show(false);
    }

    public override void UpdateUI()
    {
        // Close time minus server time, formatted and inserted as parameter "0" of the failure
        // status.
        long duration = allianceWarData.CloseTime - NetServerTime.inst.ServerTimestamp;
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add("0", Utils.FormatTime(duration, true, true, true));
        state.text = I2.Loc.ScriptLocalization.GetWithPara("event_alliance_war_sign_up_failed", dicParam, true);

        instruction.text = Utils.XLAT(INSTRUCTION);
        failedDescription.text = Utils.XLAT(SIGNUP_FAILED);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
