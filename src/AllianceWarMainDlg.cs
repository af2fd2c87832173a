/*
 * Runs the main alliance war dialog, which shows the war title, the player's score and reward
 * badge, the plot button and a step timeline. OnOpen needs a Parameter carrying the activity data.
 * It subscribes to activity, score and data-change events, requests the score reward info, and
 * hands the war state to the state manager before filling the UI. Score-ready events refresh the
 * score label and badge. Data-change events rebuild the timeline, and a finished activity returns
 * to the previous dialog. OnClose releases the state manager and removes the same three handlers.
 */
using UnityEngine;
using UI;

public class AllianceWarMainDlg : UI.Dialog {
	public UILabel title;
	public UIButton awardButton;
	public GameObject userScoreGo;
	public UILabel userScroeLabel;
	public GameObject userRewardTipGo;
	public UILabel userRewardTipCount;

	public UIButton buttonPlot;

	public HelpBtnComponent helpBtnComponent;
	public AllianceWarStateManager stateManager;

	[SerializeField]
	private AllianceWarTimelineItem _timeLineItem;

	private AllianceWarActivityData allianceWarData;
	private AllianceWarActivityData.AllianceWarState state;

	private Parameter _param;

	protected RoundData CurrentRoundData {
		get { return ActivityManager.Intance.PeakednessBattle.CurrentRoundData; }
	}

	#region Override

	public override void OnOpen(UIControler.UIParameter orgParam) {
		base.OnOpen(orgParam);

		// Any other parameter type returns here, before any handler is added or any UI is filled.
		_param = orgParam as Parameter;
		if (_param == null) {
			return;
		}

		// Handlers are added before the score info load below, so an OnUserScoreReady raised by
		// that load reaches OnUserScoreUpdate.
		AddEventHandler ();

		AllianceWarPayload.Instance.LoadUserScoreRewardInfo (null);
		userScoreGo.SetActive(true);

		allianceWarData = _param.allianceWarData;
		// The war state is read once at open and is not read again by this dialog.
		state = allianceWarData.GetAllianceWarState ();
		InitState ();
		UpdateUI ();
		UpdateTimeline ();
	}

	private void OnActivityDataChanged() {
		UpdateTimeline ();
	}

	/// <summary>
	/// Shows the timeline only when the war is divided into several steps, first in its collapsed
	/// state. It expands only the first time a given FightStartTime is seen, and that time is
	/// stored per user through PlayerPrefsEx. For example, the first open for a fight stores its
	/// start time and expands the timeline, while later opens with the same time string leave it
	/// collapsed.
	/// </summary>
	private void UpdateTimeline() {
		var warfare = ActivityManager.Intance.allianceWar;
		// With no allianceWar activity, the timeline object keeps whatever active state it already
		// had.
		if (warfare != null) {
			if (warfare.IsDevicedToMultiSteps) {
				_timeLineItem.gameObject.SetActive (true);
				_timeLineItem.SetData (warfare.AllStepData);
				_timeLineItem.ToggleShow (false, false);
				var lastTime = PlayerPrefsEx.GetStringByUid ("AllianceWarfareStartTime", string.Empty);
				if (lastTime != warfare.FightStartTime.ToString ()) {
					PlayerPrefsEx.SetStringByUid ("AllianceWarfareStartTime", warfare.FightStartTime.ToString ());
					_timeLineItem.ToggleShow (true, true);
				}
			} else {
				_timeLineItem.gameObject.SetActive (false);
			}
		}
	}

	private void InitState() {
		if (null != stateManager) {
			// The callback is set before InitData and SetState, so transitions caused by those
			// calls are reported.
			stateManager.OnStateChangeTo = OnStateChangedTo;
			stateManager.InitData(allianceWarData);

			stateManager.SetState (state, false);
		}
	}

	/// <summary>
	/// The title uses the current round name, or the localized default when there is no round.
	/// While the peak battle is open, the plot button is hidden and the help button gets the
	/// conquest help id.
	/// </summary>
	private void UpdateUI() {
		var peakWarData = ActivityManager.Intance.PeakednessBattle;
		var roundData = peakWarData.CurrentRoundData;
		if (roundData != null) {
			title.text = roundData.RoundName;
		} else {
			title.text = Utils.XLAT ("alliance_warfare_name");
		}

		if (peakWarData.IsOpend ) {
			buttonPlot.gameObject.SetActive (false);
			helpBtnComponent.ID = "help_kingdom_conquest";
		} else {
			buttonPlot.gameObject.SetActive (true);
		}
	}

	private void AddEventHandler() {
		ActivityManager.Intance.OnActivityFinished += OnActivityFinishedHandler;
		AllianceWarPayload.Instance.OnUserScoreReady += OnUserScoreUpdate;

		ActivityManager.Intance.allianceWar.OnDataChanged += OnActivityDataChanged;
	}

	/// <summary>
	/// Removes exactly the three handlers that AddEventHandler adds.
	/// </summary>
	private void RemoveEventHandler() {
		ActivityManager.Intance.OnActivityFinished -= OnActivityFinishedHandler;
		AllianceWarPayload.Instance.OnUserScoreReady -= OnUserScoreUpdate;

		ActivityManager.Intance.allianceWar.OnDataChanged -= OnActivityDataChanged;
	}

	private void OnActivityFinishedHandler() {
		UIManager.inst.BackToPreDlg (null, null);
	}

	public override void OnClose(UIControler.UIParameter orgParam) {
		base.OnClose(orgParam);

		stateManager.Release();

		RemoveEventHandler ();
	}

	public void OnAwardButtonClicked() {
		AllianceRewardInstructionPopup.Parameter parameter = new AllianceRewardInstructionPopup.Parameter ();
		// The generic alliance war rewards are the default. They are replaced by the round-type
		// reward table when a current round exists.
		parameter.AllRewardData = ConfigManager.inst.DB_AllianceWarRewards.GetDatas ();
		var warData = ActivityManager.Intance.PeakednessBattle;
		var roundData = warData.CurrentRoundData;
		if(roundData != null) {
			var roundType = roundData.RoundType;
			parameter.AllRewardData = ConfigManager.inst.DB_Anniversary2RankRewards.GetDatas (roundType);
			parameter._RoundData = roundData;
		}

		UIManager.inst.OpenPopup ("AllianceWar/AllianceRewardInstructionPopup", parameter);
	}

	//领取红点
	private void OnUserScoreClaimedCallback() {
		UpdateRedTip ();
	}

	//领取事件
	public void OnScoreRewardClicked() {
		var parameter = new AllianceWarScoreRewardPopup.Parameter ();
		// The popup calls back after a claim, so the badge count is recomputed.
		parameter.onUserScoreClaimed = OnUserScoreClaimedCallback;
		parameter.roundData = ActivityManager.Intance.PeakednessBattle.CurrentRoundData;
		parameter.warRunning = true;
		UIManager.inst.OpenPopup ("AllianceWar/AllianceWarScoreRewardPopup", parameter);
	}

	//红点计算
	protected void UpdateRedTip() {
		var userScore = AllianceWarPayload.Instance.UserScore;
		var rewardInfoList = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
		if (ActivityManager.Intance.PeakednessBattle.IsOpend) {
			RoundData roundData = ActivityManager.Intance.PeakednessBattle.CurrentRoundData;
			if(roundData != null) {
				rewardInfoList = ConfigManager.inst.DB_Anniversary2ScoreRewards.GetRewardInfoList (roundData.RoundType);
			}
		}

		int claimableCount = 0;
		var claimedRewardList = AllianceWarPayload.Instance.CliamedRewardList;
		foreach (var rewardInfo in rewardInfoList) {
			if (userScore > rewardInfo.ScoreReq && !claimedRewardList.Contains (rewardInfo.ID)) {
				claimableCount++;
			}
		}

		userRewardTipGo.SetActive (claimableCount > 0);
		// The count text is written even when the badge is hidden.
		userRewardTipCount.text = claimableCount.ToString ();
	}

	//更新个人玩家分数和领取状态
	private void OnUserScoreUpdate() {
		userScroeLabel.text = Utils.FormatShortThousandsLong (AllianceWarPayload.Instance.UserScore);
		UpdateRedTip ();
	}


	private void OnStateChangedTo(AllianceWarBaseState targetState) {

	}
	#endregion

	/// <summary>
	/// Carries the activity data that OnOpen requires before it does anything.
	/// </summary>
	public class Parameter : Dialog.DialogParameter {
		public AllianceWarActivityData allianceWarData;
	}

	//战争剧情点击回调
	public void OnPlotBtnClicked() {
		GeneralPlotInstructionPopup.Parameter param = new GeneralPlotInstructionPopup.Parameter ();
		param.tile = Utils.XLAT ("alliance_war_story_title");
		param.description = Utils.XLAT ("alliance_war_story_subject");
		param.bgPath = "Texture/GUI_Textures/alliancewar_plot_banner";
		UIManager.inst.OpenPopup ("General/GeneralPlotInstructionPopup", param); 
	}
}
