/*
 * Popup for one trial chest. It receives the trial row, chest status and a completion callback
 * through its Parameter in OnCreate. On show, it toggles the collect controls by status. Pressing
 * collect either shows an already-claimed toast or sends a claim request, then refreshes the
 * helper's chest data from the reply and reports the outcome to the caller.
 */
using System;
using System.Collections;
using UI;
using UnityEngine;

public class MerlinTrialsChestPopup : MerlinTrialsRewardBasePopup
{
    [SerializeField]
    private UIButton _buttonCollect;
    [SerializeField]
    private GameObject _includeButtonFrame;
    [SerializeField]
    private GameObject _excludeButtonFrame;

    private MerlinTrialsMainInfo _merlinMainInfo;
    private MerlinChestStatus _chestStatus;
    /// <summary>
    /// Called with the request's success flag after every claim attempt, whether it succeeded or
    /// failed.
    /// </summary>
    private Action<bool> _onChestCollected;

    public class Parameter : PopupParameter
    {
        public MerlinTrialsMainInfo merlinMainInfo;
        public MerlinChestStatus chestStatus;
        public Action<bool> onChestCollected;
    }

    public override void OnCreate(UIControler.UIParameter orgParam)
    {
        base.OnCreate(orgParam);
        // With a parameter of another type, the fields keep their defaults and OnCollectPressed
        // returns at once.
        var parameter = orgParam as MerlinTrialsChestPopup.Parameter;
        if (parameter != null)
        {
            _merlinMainInfo = parameter.merlinMainInfo;
            _chestStatus = parameter.chestStatus;
            _onChestCollected = parameter.onChestCollected;
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnCollectPressed()
    {
        if (_merlinMainInfo == null)
        {
            return;
        }
        if (_chestStatus == MerlinChestStatus.claimed)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_trial_rewards_collect_success"), null, 3f, true);
        }
        else if (_chestStatus == MerlinChestStatus.can_claim)
        {
            Hashtable postData = new Hashtable();
            postData.Add("battleId", _merlinMainInfo.internalId);
            // On success the effect plays and the popup closes. On either outcome the chest data
            // is then updated from the reply and the callback fires.
            MessageHub.inst.GetPortByAction("Merlin:claimBattleReward").SendRequest(postData, (ret, data) =>
            {
                if (ret)
                {
                    ShowCollectEffect();
                    OnClosePressed();
                }
                MerlinTrialsHelper.inst.UpdateChestData(_merlinMainInfo.trialId, data as Hashtable);

                if (_onChestCollected != null)
                {
                    _onChestCollected(ret);
                }
            }, true);
        }
    }

    /// <summary>
    /// The reward shown is the trial row's first reward id, or 0 when no row was given.
    /// </summary>
    protected override long GetRewardId()
    {
        if (_merlinMainInfo != null)
        {
            return _merlinMainInfo.firstRewardId;
        }
        return 0;
    }

    /// <summary>
    /// The not_ready status hides the collect button and the include frame and shows the exclude
    /// frame; any other status does the reverse.
    /// </summary>
    void UpdateUI()
    {
        NGUITools.SetActive(_buttonCollect.gameObject, _chestStatus != MerlinChestStatus.not_ready);
        NGUITools.SetActive(_includeButtonFrame, _chestStatus != MerlinChestStatus.not_ready);
        NGUITools.SetActive(_excludeButtonFrame, _chestStatus == MerlinChestStatus.not_ready);
    }
}
