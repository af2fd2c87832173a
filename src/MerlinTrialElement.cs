/*
 * Renders one day's trial card in a scrolling list. Init reads the MerlinTrialElementData fed by
 * the owner, looks up the group config from the helper's daily info at the card's index, and fills
 * the labels, image, colour and completion count. Only the active card (the current day's) gets a
 * visual effect and a per-second countdown subscription. Dispose undoes both, so Init and Dispose
 * must be paired. Selection is set from outside through SetSelected, and the click handlers open
 * the details popup, rank dialog, level dialog or reward popup, each keyed by the same index.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class MerlinTrialElement : ComponentRenderBase
{
    public GameObject _maskGO;
    public GameObject _selectGO;
    public UILabel _day;
    public UILabel _dayTips;
    public UILabel _countdown;
    public UITexture _imageTexture;
    public UILabel _trialName;
    public UISprite _backgroundColor;
    public UISprite _trialsPassSprite;
    public GameObject _rank;
    public GameObject _check;
    public GameObject _challenge;
    public GameObject _dailyChest;
    public GameObject _helpGo;
    public UILabel _checkLabel;
    public UILabel _helpLabel;
    public UILabel _rankLable;
    public UILabel _battleLabel;
    public UILabel _hint;

    /// <summary>
    /// Set in Init from the fed data and stays null if that data is another type, in which case
    /// Init stops early; most handlers dereference it unchecked, so they expect Init to have
    /// succeeded.
    /// </summary>
    MerlinTrialElementData _elementData;
    /// <summary>
    /// Created only for the active card; released and cleared in Dispose.
    /// </summary>
    IVfx _vfx;

    public override void Init()
    {
        base.Init();

        _elementData = this.data as MerlinTrialElementData;
        if (_elementData == null)
        {
            return;
        }

        // Inactive days are masked and show no countdown, and the chest shows only while
        // rewardable. Selection widgets start hidden, and SetSelected below turns the right ones
        // back on.
        _maskGO.SetActive(!_elementData.active);
        _countdown.gameObject.SetActive(_elementData.active);
        _rank.SetActive(true);
        _dailyChest.SetActive(_elementData.rewardable);
        _selectGO.SetActive(false);
        _check.SetActive(false);
        _challenge.SetActive(false);

        _day.text = MerlinTrialsHelper.inst.GetDayString(_elementData.day);
        // The group is looked up by the groupId stored at this card's index in the helper's daily
        // list, not by the day number.
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[_elementData.index].groupId);
        BuilderFactory.Instance.HandyBuild(_imageTexture, groupInfo.ImagePath, null);
        _trialName.text = groupInfo.LocName;
        long completeNumbers = MerlinTrialsHelper.inst.GetCompleteNumbers(_elementData.index);
        int max = ConfigManager.inst.DB_MerlinTrialsMain.GetMaxNumByGroupId(groupInfo.internalId);
        // The localized template takes its parameters by the position keys "0" and "1"; for
        // example, 3 cleared out of a maximum of 10 fills in 3 and 10.
        var dict = new Dictionary<string, string>();
        dict.Add("0", completeNumbers.ToString());
        dict.Add("1", max.ToString());
        _rankLable.text = ScriptLocalization.GetWithPara("trial_challenge_number_cleared_status", dict);
        NGUITools.SetActive(_trialsPassSprite.gameObject, MerlinTrialsHelper.inst.IsGroupComplete(groupInfo.internalId));

        Color color;
        // The parse result is ignored, so whatever TryParseHtmlString writes on failure is still
        // applied as the background colour.
        ColorUtility.TryParseHtmlString(groupInfo.backgroundColor, out color);
        _backgroundColor.color = color;

        // The current day's card starts selected; every other card starts deselected.
        SetSelected(_elementData.active);
        if (_elementData.active)
        {
            _vfx = VfxManager.Instance.Create(groupInfo.EffectPath);
            if (_vfx != null)
            {
                // The effect is moved onto the NGUI layer to match the card and is then played
                // under this card's transform.
                NGUITools.SetLayer(_vfx.gameObject, LayerMask.NameToLayer("NGUI"));
                _vfx.Play(this.transform);
            }
        }

        // Only the active card subscribes to the per-second tick; Dispose unsubscribes under the
        // same condition.
        if (_elementData.active && Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        _hint.text = ScriptLocalization.GetWithMultyContents("merlin_trials_level_forbidden", true, groupInfo.stronghold_level_min.ToString());
        // The hint shows only when the stronghold level is below the group's minimum, the same
        // rule SetSelected uses to disable the challenge button.
        _hint.gameObject.SetActive(CityManager.inst.mStronghold.mLevel < groupInfo.stronghold_level_min);
    }

    public override void Dispose()
    {
        base.Dispose();

        if (_vfx != null)
        {
            VfxManager.Instance.Delete(_vfx);
            _vfx = null;
        }

        // Mirrors the subscribe condition in Init, so a card that never subscribed does not
        // unsubscribe.
        if (_elementData != null && _elementData.active && Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    /// <summary>
    /// Writes the seconds left until the helper's deadline; a deadline of zero or less is skipped.
    /// For example, a deadline of 1000 and a server time of 940 formats 60 seconds.
    /// </summary>
    public void OnSecond(int serverTime)
    {
        if (MerlinTrialsHelper.inst.Deadline <= 0)
        {
            return;
        }
        if (null != _countdown)
        {
            long secDiff = MerlinTrialsHelper.inst.Deadline - serverTime;
            _countdown.text = Utils.FormatTime1(secDiff);
        }
    }

    public void OnDetailClick()
    {
        UIManager.inst.OpenPopup("MerlinTrials/TrialDetailsPopup", new MerlinTrialsDetailPopup.Parameter
        {
            index = _elementData.index
        });
    }

    public void OnRankClick()
    {
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[_elementData.index].groupId);
        if (groupInfo != null)
        {
            UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsRankDlg", new MerlinTrialsRankDlg.Parameter()
            {
                rankType = MerlinTrialsRankDlg.RankType.SINGLE,
                groupId = groupInfo.internalId
            },
            true, true, true);
        }
    }

    /// <summary>
    /// If this card is not for the current day but its group is also scheduled for the current day,
    /// a toast is shown instead of the level dialog; for example, viewing day 2 while day 5 uses
    /// the same groupId.
    /// </summary>
    public void OnCheckClick()
    {
        int day = _elementData.day;
        long currentDay = MerlinTrialsHelper.inst.Day;
        long groupId = MerlinTrialsHelper.inst._dailyInfos[_elementData.index].groupId;
        var listGroupId = ConfigManager.inst.DB_MerlinTrialsGroup.Day2Group(currentDay);
        if (day != currentDay && listGroupId.Contains(groupId))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_same_trial_reopen"));
            return;
        }

        GotoLevelDialog();
    }

    public void OnChallengeClick()
    {
        GotoLevelDialog();
    }

    public void OnSelected()
    {
        if (_elementData.onSelectHandler != null)
        {
            _elementData.onSelectHandler(_elementData.index);
        }
    }

    public int GetIndex()
    {
        return _elementData.index;
    }

    public bool IsActive()
    {
        return _elementData.active;
    }

    /// <summary>
    /// On the active card, the challenge button shows when selected and is enabled only if the
    /// stronghold level meets the group minimum, and the check button stays hidden. On an inactive
    /// card, only the check button shows, and only when selected.
    /// </summary>
    public void SetSelected(bool selected)
    {
        _selectGO.SetActive(selected);
        _helpGo.SetActive(selected);
        if (_elementData.active)
        {
            _check.SetActive(false);
            _challenge.SetActive(selected);
            var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[_elementData.index].groupId);
            _challenge.GetComponent<UIButton>().isEnabled = CityManager.inst.mStronghold.mLevel >= groupInfo.stronghold_level_min;
            _battleLabel.text = Utils.XLAT("trial_set_off_button");
        }
        else
        {
            _check.SetActive(selected);
            _challenge.SetActive(false);
        }

        // Button texts are set only on selection; deselecting leaves them as they were.
        if (selected)
        {
            _helpLabel.text= Utils.XLAT("trial_details_title");
            _checkLabel.text = Utils.XLAT("trial_challenge_view_button");
        }
    }

    /// <summary>
    /// Opens the level dialog inside the cloud-cover callback, poking the cloud first and passing
    /// this card's index as the current index.
    /// </summary>
    void GotoLevelDialog()
    {
        UIManager.inst.Cloud.CoverCloud(() =>
        {
            UIManager.inst.Cloud.PokeCloud();
            var parameter = new MerlinTrialsLevelDialog.Parameter()
            {
                currentIndex = _elementData.index
            };
            UIManager.inst.OpenDlg("MerlinTrials/MelinTrialLevelDlg", parameter, true, true, true);
        });
    }

    /// <summary>
    /// Finds the main-trial row for this group and the completed count, and opens the reward popup
    /// only when such a row exists. The claim-success callback then hides the chest.
    /// </summary>
    public void OnDailyChestClick()
    {
        if (_elementData == null)
        {
            return;
        }

        long completeNumbers = MerlinTrialsHelper.inst.GetCompleteNumbers(_elementData.index);
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[_elementData.index].groupId);
        MerlinTrialsMainInfo merlinMainInfo = null;
        if (groupInfo != null)
        {
            merlinMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.GetByNumber(groupInfo.internalId, completeNumbers);
        }

        if (merlinMainInfo != null)
        {
            UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsRewardPopup", new MerlinTrialsRewardPopup.Parameter
            {
                indexOfData = _elementData.index,
                dayOfWeek = _elementData.day,
                challengeCount = completeNumbers,
                merlinMainInfo = merlinMainInfo,
                onRewardClaimedSuccess = OnDailyRewardClaimed,
            });
        }
    }

    void OnDailyRewardClaimed()
    {
        NGUITools.SetActive(_dailyChest, false);
    }
}

/// <summary>
/// Fed to each card by the dialog: the day number, whether it is the current day, whether its chest
/// can be claimed, its position in the helper's daily list, and the selection callback, which
/// receives that position.
/// </summary>
public class MerlinTrialElementData : IComponentData
{
    public int day;
    public bool active;
    public bool rewardable;
    public int index;
    public Action<int> onSelectHandler;
}
