/*
 * Popup that leads to the account management popup and runs a close callback taken from its
 * parameter.
 */
using UnityEngine;
using UI;

public class BindAccountPopup : Popup
{
    public new class Parameter : Popup.PopupParameter
    {
        public System.Action closeCallBack;
    }

    System.Action closeCallBack;

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID, null);
        // Cleared after running, so each captured callback fires at most once.
        if( null != closeCallBack )
        {
            closeCallBack();
            closeCallBack = null;
        }
    }
    public void OnBindHandler()
    {
        // Closes this popup, running any pending callback, before opening the management popup.
        OnCloseHandler();
        UIManager.inst.OpenPopup("Account/AccountManagementPopup", null);
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Only a Parameter instance replaces the callback; any other parameter keeps the current
        // one.
        Parameter param = orgParam as Parameter;
        if( null != param)
        {
            closeCallBack = param.closeCallBack;
        }
    }
}
