/*
 * Drives one row of the account-binding list for a single account type. It shows the bound or
 * unbound status, the bind, switch and unbind buttons, and a reward hint. SetData stores the type,
 * draws the row and subscribes to AccountManager's bind and unbind success events, and each of
 * those events redraws the row. Unbinding and switching go through confirmation boxes before
 * AccountManager is called. Clear must run before the row is discarded, because the AccountManager
 * events otherwise keep a reference to it.
 */
using Funplus;
using UI;
using UnityEngine;

public class AccountBindItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel typeName;
    public GameObject extraInfo;
    public UIButton unbind;
    public UIButton bind;
    public UILabel bindOrSwitch;

    /// <summary>
    /// Set only by SetData; every button handler and refresh acts on this type.
    /// </summary>
    private FunplusAccountType _currentType;

	public void SetData(FunplusAccountType type)
    {
        _currentType = type;
        icon.spriteName = AccountManager.Instance.GetIcon(type);
		// With the replace lock on, RefreshButton never shows the bind button for a bound type.
		// Moving unbind into bind's spot keeps the row from showing a gap.
		if (AccountManager.Instance.ReplaceLock())
        {
			Vector3 pos = bind.gameObject.transform.localPosition;
			unbind.gameObject.transform.localPosition = pos;
        }
        RefreshButton();
        // Removing before adding keeps the handler attached once even if SetData runs again on the
        // same row, because removing a handler that was never added does nothing.
        RemoveEventHandler();
        AddEventHandler();
    }

    /// <summary>
    /// The hint is hidden first and shown again only for an unbound KingsGroup account while
    /// rewards are available, so every other case leaves it hidden.
    /// </summary>
    public void ShowExtra()
    {
        if (extraInfo != null)
        {
            NGUITools.SetActive(extraInfo.gameObject, false);
            if (!AccountManager.Instance.IsBind(_currentType))
            {
                if (_currentType == FunplusAccountType.FPAccountTypeKingsGroup)
                {
                    NGUITools.SetActive(extraInfo.gameObject, AccountManager.Instance.HasRewards);
                }
            }
        }
    }

    /// <summary>
    /// Bound with no lock shows both buttons, with the label set to switch. Bound with the lock
    /// shows unbind only. Unbound shows bind only, with the label set to bind.
    /// </summary>
    private void RefreshButton()
    {
        string bindOrSwitch_str = "account_bind_button";
        NGUITools.SetActive(unbind.gameObject, false);
        NGUITools.SetActive(bind.gameObject, false);
		ShowExtra ();
        if (AccountManager.Instance.IsBind(_currentType))
        {
            if (!AccountManager.Instance.ReplaceLock())
            {
                bindOrSwitch_str = "account_switch_binding_button";
                NGUITools.SetActive(bind.gameObject, true);
            }
            NGUITools.SetActive(unbind.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(bind.gameObject, true);
        }
        bindOrSwitch.text = I2.Loc.ScriptLocalization.Get(bindOrSwitch_str);
        if (AccountManager.Instance.IsBind(_currentType))
        {
            typeName.text = I2.Loc.ScriptLocalization.Get("account_bound_status");
            typeName.color = Color.green;
        }
        else
        {
            var typeNameStr = "account_not_bound_status";
            // An unbound KingsGroup account with rewards pending gets the reward text in place of
            // the plain not-bound text.
            if (_currentType == FunplusAccountType.FPAccountTypeKingsGroup)
            {
                if (AccountManager.Instance.HasRewards)
                {
                    typeNameStr = "account_not_bound_reward_description";
                }
            }

            typeName.text = I2.Loc.ScriptLocalization.Get(typeNameStr);
            typeName.color = Color.red;
        }
    }

    /// <summary>
    /// 取消绑定账户之前的处理
    /// </summary>
    public void OnUnBind()
    {
        // The last bound account cannot be removed, so the user only gets an OK notice and no
        // unbind callback is passed.
        if (AccountManager.Instance.IsLastBind(_currentType))
        {
            var warning = I2.Loc.ScriptLocalization.Get("account_warning_title");
            var description = I2.Loc.ScriptLocalization.Get("account_cannot_unbind_status");
            var ok = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
            var cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
            UIManager.inst.ShowConfirmationBox(warning, description, ok, cancel, ChooseConfirmationBox.ButtonState.OK_CENTER);
        }
        else
        {
            ShowWarning();
        }
    }

    private void ShowWarning()
    {
        var warning = I2.Loc.ScriptLocalization.Get("account_warning_title");
        var description = I2.Loc.ScriptLocalization.Get("account_warning_unbind_description");
        // The first button reads cancel and the second reads confirm.
        var cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
        var ok = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
        // UnBindAccount is passed as a callback, so the account is unbound only through the dialog
        // and not directly.
        UIManager.inst.ShowConfirmationBox(warning, description, cancel, ok, ChooseConfirmationBox.ButtonState.OK_CANCEL, null, UnBindAccount);
    }

    private void UnBindAccount()
    {
        AccountManager.Instance.UnBindAccount(_currentType);
    }

    public void OnBindOrReplace()
    {
        // Binding a type that is already bound replaces the existing binding, so it asks first; an
        // unbound type binds at once.
        if (AccountManager.Instance.IsBind(_currentType))
        {
            var warning = I2.Loc.ScriptLocalization.Get("account_warning_title");
            var description = I2.Loc.ScriptLocalization.Get("account_switch_binding_notice");
            var ok = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
            var cancel = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
            // Same order as ShowWarning: the cancel text goes first, the confirm text
            // second.
            UIManager.inst.ShowConfirmationBox(warning, description, cancel, ok,
                ChooseConfirmationBox.ButtonState.OK_CANCEL, null, Bind);
        }
        else
        {
            Bind();
        }
    }

    private void Bind()
    {
        AccountManager.Instance.BindAccount(_currentType);
    }

    public void Clear()
    {
        RemoveEventHandler();
    }

    /// <summary>
    /// Serves both bind and unbind success, so any change to the bindings redraws the row.
    /// </summary>
    private void OnBindAccountSuccessHandler()
    {
        RefreshButton();
    }

    private void AddEventHandler()
    {
        AccountManager.Instance.OnBindAccountSuccess += OnBindAccountSuccessHandler;
        AccountManager.Instance.OnUnBindAccountSuccess += OnBindAccountSuccessHandler;
    }

    private void RemoveEventHandler()
    {
        AccountManager.Instance.OnBindAccountSuccess -= OnBindAccountSuccessHandler;
        AccountManager.Instance.OnUnBindAccountSuccess -= OnBindAccountSuccessHandler;
    }
}
