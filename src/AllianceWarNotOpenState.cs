/*
 * Shows the alliance war before it opens, with a countdown to registration and a sign-up button
 * that only shows a toast saying the event is not open.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class AllianceWarNotOpenState : AllianceWarBaseState
{
    public UIButton signUpButton;
    public UILabel signUpLabel;
    public UILabel waitLabel;

    private const string REGISTER = "alliance_warfare_register";
    private const string UNREGISTER = "alliance_warfare_register_cancel";
    private const string NOT_OPEN_TOAST = "toast_alliance_warfare_not_open";
    private const string PLEASE_WAIT = "alliance_warfare_not_open_yet";

    public override void Show(bool requestData)
    {
        base.Show(requestData);
    }

    public override void UpdateUI()
    {
        instruction.text = Utils.XLAT(INSTRUCTION);

        // Time left until registration opens, inserted as parameter "0". It comes from the data
        // this state already holds and is not fetched again.
        long duration = allianceWarData.RegisterStartTime - NetServerTime.inst.ServerTimestamp;
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add("0", Utils.FormatTime(duration, true, true, true));

        state.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_unopened_status", dicParam, true);

        signUpLabel.text = Utils.XLAT(REGISTER);
        waitLabel.text = Utils.XLAT(PLEASE_WAIT);
    }

    public void OnSignUpButtonPressed()
    {
        // Pressing sign up never registers; it only shows the not-open toast.
        string toastMsg = Utils.XLAT(NOT_OPEN_TOAST);
        UIManager.inst.toast.Show(toastMsg, null, 3, false);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
