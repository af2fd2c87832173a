/*
 * Displays one war-log entry as either a win or a loss label, with both texts built from the same
 * trial parameters. Pressing detail fetches the full log and opens the war report popup with its
 * "detail" table.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class MerlinTrialsHistorySlot : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelWin;

	[SerializeField]
	private UILabel _labelLost;

	private MerlinTrialsPayload.HistoryData _historyData;

	public void SetData(MerlinTrialsPayload.HistoryData historyData)
	{
		_historyData = historyData;
		UpdateUI();
	}

	public void OnDetailPress()
	{
		if (_historyData == null)
		{
			return;
		}
		// The popup opens only when the request succeeds and the response has a "detail" table.
		MerlinTrialsPayload.Instance.GetWarLog(_historyData.logId, delegate(bool ret, object data)
		{
			if (ret && data is Hashtable response && response.ContainsKey("detail"))
			{
				UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsWarReportPopup", new MerlinTrialsWarReportPopup.Parameter
				{
					winWar = _historyData.WinOrLost,
					mailData = (response["detail"] as Hashtable)
				});
			}
		});
	}

	private void UpdateUI()
	{
		if (_historyData == null)
		{
			return;
		}
		NGUITools.SetActive(_labelWin.gameObject, _historyData.WinOrLost);
		NGUITools.SetActive(_labelLost.gameObject, !_historyData.WinOrLost);
		MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(_historyData.mainId);
		if (merlinTrialsMainInfo != null)
		{
			// Keys "0", "1" and "2" fill the localized text with the group name, level and trial
			// index. The first two are omitted when their config is missing.
			Dictionary<string, string> para = new Dictionary<string, string>();
			MerlinTrialsGroupInfo merlinTrialsGroupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(merlinTrialsMainInfo.trialId);
			if (merlinTrialsGroupInfo != null)
			{
				para.Add("0", merlinTrialsGroupInfo.LocName);
			}
			MerlinTrialsLayerInfo merlinTrialsLayerInfo = ConfigManager.inst.DB_MerlinTrialsLayer.Get(merlinTrialsMainInfo.layerId);
			if (merlinTrialsLayerInfo != null)
			{
				para.Add("1", merlinTrialsLayerInfo.level.ToString());
			}
			para.Add("2", merlinTrialsMainInfo.TrialIndex.ToString());
			string timeText = Utils.FormatTimeMMDDHHMMSS(_historyData.time);
			_labelWin.text = $"{timeText} {ScriptLocalization.GetWithPara("trial_log_success_description", para)}";
			_labelLost.text = $"{timeText} {ScriptLocalization.GetWithPara("trial_log_fail_description", para)}";
		}
	}
}
