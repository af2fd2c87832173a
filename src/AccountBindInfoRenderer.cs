/*
 * Fills the labels of one account row and opens an account web page when its link is clicked.
 * SetAccount hides the extra-info label and SetExtra shows it again, so the later of the two calls
 * decides whether it is visible. OnLinkClick reads the URL from the manifest's sdk table first and
 * falls back to a game-config entry.
 */
using UnityEngine;
using System;
using System.Collections;

public class AccountBindInfoRenderer : MonoBehaviour
{
    public UILabel m_AccountType;

    public UILabel m_AccountId;

    public UILabel m_extraInfo;

    public UILabel m_link;

    public void SetExtra(string info)
    {
        if (m_extraInfo != null)
        {
            Utils.SetActive(m_extraInfo.gameObject, true);
            m_extraInfo.text = info;
        }
    }

    public void SetAccount(string type, string id, bool showLink = false)
    {
        if (m_extraInfo != null)
        {
            // An account row starts without extra info; call SetExtra after SetAccount to show it.
            Utils.SetActive(m_extraInfo.gameObject, false);
        }
        m_AccountType.text = type;
        m_AccountId.text = id;
        if (m_link != null)
        {
            // Wraps the localized button text in NGUI markup tags before showing the link.
            m_link.text = "[u]" + Utils.XLAT("account_platform_button") + "[-]";
            Utils.SetActive(m_link.gameObject, showLink);
        }
    }

    public void OnLinkClick()
    {
        var url = String.Empty;
        if (NetApi.inst.Manifest != null && NetApi.inst.Manifest.ContainsKey("sdk"))
        {
            var sdk = NetApi.inst.Manifest["sdk"] as Hashtable;
            if (sdk != null && sdk.ContainsKey("kg_account_server_url") && sdk["kg_account_server_url"] != null)
            {
                url = sdk["kg_account_server_url"].ToString();
            }
        }

        // Used when the manifest has no sdk table, no URL key, or a null value there.
        if (String.IsNullOrEmpty(url))
        {
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("kingsgroup_account_address");
            if (info != null && !string.IsNullOrEmpty(info.ValueString))
            {
                url = info.ValueString;
            }
        }

        // If neither source gives a URL, the click does nothing.
        if (!String.IsNullOrEmpty(url))
        {
            Application.OpenURL(url); 
        }
    }
}
