/*
 * A popup telling the player every challenge in a group is complete. The group id comes from
 * Parameter at open and is shown by name on show. Both buttons close it.
 */
using UI;
using UnityEngine;

public class MerlinTrialsLevelCompletePopup : Popup
{
	public class Parameter : PopupParameter
	{
		public long groupId;
	}

	public UILabel _descrption;

	private long _groupId;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// Expects a Parameter; the as-cast would give null for any other type.
		_groupId = (orgParam as Parameter).groupId;
	}

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		InitUI();
	}

	private void InitUI()
	{
		MerlinTrialsGroupInfo merlinTrialsGroupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(_groupId);
		_descrption.text = Utils.XLAT("trial_challenge_all_complete_description", "0", merlinTrialsGroupInfo.LocName);
	}

	public void OnCloseClick()
	{
		Close();
	}

	public void OnConfirmClick()
	{
		Close();
	}

	private void Close()
	{
		UIManager.inst.ClosePopup(base.ID);
	}
}
