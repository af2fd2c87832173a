/*
 * Wraps the sign-in SDK's account object for the game. Queries go straight to
 * FunplusAccount.Instance. Bind and unbind raise this class's success events only when the SDK
 * callback reports success. Config flags and the help address are read from game config on every
 * call, so config changes apply without rebuilding the instance, which is created on first access.
 */
using System;
using Funplus;
using UnityEngine;

/// <summary>
/// The player's sign-in accounts, through the sign-in SDK: which types it offers and which are
/// bound, binding and unbinding. The switch lock, the KingsGroup binding reward and the help page
/// come from game config.
/// </summary>
public class AccountManager
{
    private static AccountManager _instance;

    public event Action OnBindAccountSuccess;
    public event Action OnUnBindAccountSuccess;

    public static AccountManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AccountManager();
            }
            return _instance;
        }
    }

    public bool HasRewards
    {
        get { return ConfigFlag("kingsgroup_bind_reward"); }
    }

    public bool ReplaceLock()
    {
        return ConfigFlag("account_replace_lock");
    }

    public string GetIcon(FunplusAccountType type)
    {
        // Cuts the enum prefix and lowercases the rest, e.g. FPAccountTypeFacebook gives
        // "icon_account_facebook".
        return "icon_account_" + type.ToString().Substring("FPAccountType".Length).ToLowerInvariant();
    }

    public bool IsBind(FunplusAccountType type)
    {
        return FunplusAccount.Instance.IsBound(type);
    }

    /// <summary>
    /// Whether this is the only bound type.
    /// </summary>
    public bool IsLastBind(FunplusAccountType type)
    {
        // True only when this type is bound and the SDK counts exactly one bound type: with
        // Facebook alone bound it is true for Facebook, and with Facebook and VK bound it is false
        // for both.
        return IsBind(type) && FunplusAccount.Instance.BoundCount == 1;
    }

    public void BindAccount(FunplusAccountType type)
    {
        // The result arrives through the SDK callback, so the event fires after this method
        // returns; a failed bind raises nothing.
        FunplusAccount.Instance.Bind(type, success =>
        {
            if (success && OnBindAccountSuccess != null)
            {
                OnBindAccountSuccess();
            }
        });
    }

    public void UnBindAccount(FunplusAccountType type)
    {
        FunplusAccount.Instance.Unbind(type, success =>
        {
            if (success && OnUnBindAccountSuccess != null)
            {
                OnUnBindAccountSuccess();
            }
        });
    }

    public bool CanShowKG()
    {
        return FunplusAccount.Instance.IsOffered(FunplusAccountType.FPAccountTypeKingsGroup);
    }

    public bool CanShowWechat()
    {
        return FunplusAccount.Instance.IsOffered(FunplusAccountType.FPAccountTypeWechat);
    }

    public bool CanShowFacebook()
    {
        return FunplusAccount.Instance.IsOffered(FunplusAccountType.FPAccountTypeFacebook);
    }

    public bool CanShowGoolgePlay()
    {
        return FunplusAccount.Instance.IsOffered(FunplusAccountType.FPAccountTypeGooglePlus);
    }

    public bool CanShowVK()
    {
        return FunplusAccount.Instance.IsOffered(FunplusAccountType.FPAccountTypeVK);
    }

    /// <summary>
    /// Opens the help page named in game config, if any.
    /// </summary>
    public void ShowFASQs()
    {
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("account_faq_address");
        // A missing row or empty value opens nothing.
        if (info != null && !string.IsNullOrEmpty(info.ValueString))
        {
            Application.OpenURL(info.ValueString);
        }
    }

    private static bool ConfigFlag(string key)
    {
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData(key);
        // Only "1" or "true" in any letter case counts as set, so "TRUE" gives true, while "0",
        // "yes" or a missing row give false.
        return info != null && (info.ValueString == "1" || info.ValueString.ToLowerInvariant() == "true");
    }
}
