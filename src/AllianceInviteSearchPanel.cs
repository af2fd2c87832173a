/*
 * Fills one player row for an alliance invite search. SetDetails stores the player's id and shows
 * their name, power, level and portrait, and the invite and info buttons then act on that stored
 * id, so SetDetails must run before either button or they send -1.
 */
using UnityEngine;
using System;
using System.Collections;

public class AllianceInviteSearchPanel : MonoBehaviour
{
    public UITexture mIcon;
    public UILabel mName;
    public UILabel mPower;
    public UILabel mLevel;
    public Action onInviteSucceed;

    private long m_MemberID = -1;

    public void SetDetails(long memberID, string name, long power, long level, long portrait)
    {
        m_MemberID = memberID;

        mName.text = name;
        mPower.text = power.ToString();
        mLevel.text = level.ToString();

        // The portrait number is appended to the path, so portrait 3 loads
        // "…player_portrait_icon_3".
        string path = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + portrait;
        BuilderFactory.Instance.HandyBuild(mIcon, path, null);
    }

    public void OnInviteBtnPressed()
    {
        Hashtable postData = new Hashtable();
        postData.Add("alliance_id", PlayerData.inst.allianceId);
        postData.Add("invite_uid", m_MemberID);
        MessageHub.inst.GetPortByAction("Alliance:allianceSendInvite").SendRequest(postData, AllianceInvitedMemberCallback, true);
    }

    public void OnInfoBtnPressed()
    {
		UI.UIManager.inst.OpenDlg ("PlayerProfile/PlayerProfileDlgDetail",  new PlayerProfileDlgDetail.Parameter()
		                        { uid = m_MemberID }, true, true, true);
    }

    /// <summary>
    /// onInviteSucceed fires only when the request reports success; a failed invite is silently
    /// ignored.
    /// </summary>
    void AllianceInvitedMemberCallback(bool ret, object data)
    {
        if (ret)
        {
            if(null != onInviteSucceed)
            {
                onInviteSucceed();
            }
        }
    }
}
