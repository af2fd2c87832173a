/*
 * Shows a title and a text with either a centre button or a left/right pair. OnOpen must run
 * before any press, because it stores the Parameter that every press handler reads.
 */
using System;
using UI;
using UnityEngine;

/// <summary>
/// The confirmation popup: a title, a text, and either one centre button or two buttons, each
/// closing the box and then calling its handler.
/// </summary>
public class ChooseConfirmationBox : Popup
{
    public enum ButtonState
    {
        OK_CENTER,
        OK_CANCEL
    }

    public class Parameter : PopupParameter
    {
        public string title;
        public string content;
        public string leftText;
        public string rightText;
        public ButtonState state;
        public Action leftHandler;
        public Action rightHandler;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UIButton leftButton;
    public UILabel leftLabel;
    public UIButton rightButton;
    public UILabel rightLabel;
    public UIButton centerButton;
    public UILabel centerLabel;

    private Parameter param;

    public override void OnOpen(UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // The parameter passed in must be a ChooseConfirmationBox.Parameter, or this cast throws
        // an InvalidCastException.
        param = (Parameter)orgParam;
        titleLabel.text = param.title;
        contentLabel.text = param.content;
        bool center = param.state == ButtonState.OK_CENTER;
        NGUITools.SetActive(centerButton.gameObject, center);
        NGUITools.SetActive(leftButton.gameObject, !center);
        NGUITools.SetActive(rightButton.gameObject, !center);
        // The centre button shows leftText, and OnCenterPressed runs leftHandler, so in OK_CENTER
        // mode the centre button stands for the left action.
        centerLabel.text = param.leftText;
        leftLabel.text = param.leftText;
        rightLabel.text = param.rightText;
    }

    public void OnLeftPressed()
    {
        Close(param.leftHandler);
    }

    public void OnRightPressed()
    {
        Close(param.rightHandler);
    }

    public void OnCenterPressed()
    {
        Close(param.leftHandler);
    }

    private void Close(Action handler)
    {
        // The popup is closed before the handler runs, so a handler that opens another popup does
        // so after this one is gone. A null handler just closes the popup.
        UIManager.inst.ClosePopup(ID);
        if (handler != null)
        {
            handler();
        }
    }
}
