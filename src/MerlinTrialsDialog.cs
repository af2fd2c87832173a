/*
 * Main trials dialog. OnOpen creates one pooled card per entry in the helper's daily list before
 * sending the status request, and the cards are fed data once the reply arrives. The reply sets
 * the current day and its matching index; then the cards are fed, and the current day's card is
 * scrolled into view and selected. Selection goes through OnSelectHandler, which deselects every
 * card and refreshes the header with the chosen trial's name and completed count. The coin label
 * follows user data changes while shown, and OnClose disposes each card so its effect and tick
 * subscription are released.
 */
using UI;
using UnityEngine;
using System.Collections.Generic;
using DB;
using System;

public class MerlinTrialsDialog : Dialog
{
    public UITexture _textureMerlinCoin;
    public UILabel _eventName;
    public UILabel _eventCompleteStatus;
    public UILabel _merlinCoinValue;
    public UIGrid _grid;
    public UIScrollView _scrollView;
    public MerlinTrialElement _template;

    /// <summary>
    /// The helper's current day, taken from the last status reply.
    /// </summary>
    int _curDay;
    /// <summary>
    /// Index of the selected card, or -1 when none matches.
    /// </summary>
    int _curIndex;
    float _lastPositionX;
    readonly GameObjectPool _pool = new GameObjectPool();
    readonly List<MerlinTrialElement> _elements = new List<MerlinTrialElement>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;

        UpdateTrialInfo();
        UpdateCurrency();
    }

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        // The pool is seeded with the template under the grid, and the template itself stays
        // hidden.
        _pool.Initialize(_template.gameObject, _grid.gameObject);
        _template.gameObject.SetActive(false);

        InitUI();

        // Cards exist after InitUI but get data only in OnRequestCallback.
        MerlinTrialsHelper.inst.CheckIn();
        MerlinTrialsHelper.inst.RequestMerlinStatus(OnRequestCallback);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);

        for (int i = 0, count = _elements.Count; i < count; ++i)
        {
            _elements[i].Dispose();
        }
        _elements.Clear();
        _pool.Clear();
        _grid.CleanGrid();
    }

    void OnRequestCallback()
    {
        _curDay = (int)MerlinTrialsHelper.inst.Day;
        // FindIndex returns -1 when no entry matches today; then no card is selected and the
        // trial info is left as it is.
        _curIndex = MerlinTrialsHelper.inst._dailyInfos.FindIndex(i => i.day == _curDay);

        UpdateUI();
        FocusItem(_curIndex);
    }

    void InitUI()
    {
        // The card count is fixed here from the daily list count. UpdateUI indexes _elements by
        // the same count, so the list must not grow between open and reply.
        for (int i = 0; i < MerlinTrialsHelper.inst._dailyInfos.Count; ++i)
        {
            var go = _pool.AddChild(_grid.gameObject);
            var item = go.GetComponent<MerlinTrialElement>();
            _elements.Add(item);
        }

        _lastPositionX = 0f;
    }

    void UpdateUI()
    {
        for (int i = 0; i < MerlinTrialsHelper.inst._dailyInfos.Count; ++i)
        {
            MerlinTrialElement item = _elements[i];

            item.gameObject.SetActive(true);
            // A card is active when its day equals the current day; its index links it back to the
            // helper's list.
            item.FeedData(new MerlinTrialElementData()
            {
                day = MerlinTrialsHelper.inst._dailyInfos[i].day,
                active = MerlinTrialsHelper.inst._dailyInfos[i].day == _curDay,
                index = i,
                rewardable = MerlinTrialsHelper.inst.IsRewardable(i),
                onSelectHandler = OnSelectHandler
            });
        }
        _grid.Reposition();

        UpdateTrialInfo();
        UpdateCurrency();
    }

    void OnUserDataChanged(long uid)
    {
        // Only changes to the local player's record refresh the coin count.
        if (uid == PlayerData.inst.uid)
        {
            UpdateCurrency();
        }
    }

    void UpdateCurrency()
    {
        _merlinCoinValue.text = PlayerData.inst.userData.MerlinCoin.ToString();
    }

    void UpdateTrialInfo()
    {
        if (_curIndex < 0 || _curIndex >= MerlinTrialsHelper.inst._dailyInfos.Count)
        {
            return;
        }
        var groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(MerlinTrialsHelper.inst._dailyInfos[_curIndex].groupId);
        if (groupInfo == null)
        {
            return;
        }

        _eventName.text = groupInfo.LocName;
        long completeNumbers = MerlinTrialsHelper.inst.GetCompleteNumbers(_curIndex);
        _eventCompleteStatus.text = Utils.XLAT("trial_completed_num", "0", completeNumbers);
        BuilderFactory.Instance.HandyBuild(_textureMerlinCoin, MerlinTrialsPayload.Instance.MerlinCoinImagePath, null, true, true, string.Empty);
    }

    /// <summary>
    /// Scrolls so the card's x, measured from the clip offset, falls inside the span from 0 to
    /// panel width minus cell width, then selects it. For example, with a cell width of 200 and a
    /// panel width of 800 the span is 600; a card at x 900 with a clip offset of 100 is at distance
    /// 800, so diff is 200 and MoveRelative gets -200.
    /// </summary>
    void FocusItem(int index)
    {
        // An invalid index, such as -1 when no entry matches the current day, still clears every
        // selection.
        if (index < 0 || index >= _elements.Count)
        {
            OnSelectHandler(index);
            return;
        }
        float elementWidth = _grid.cellWidth;
        float viewWidth = _scrollView.panel.width - elementWidth;
        float localPositionX = _elements[index].transform.localPosition.x;
        float clipOffset = _scrollView.panel.clipOffset.x;
        float distance = localPositionX - clipOffset;

        if (distance > 0 && distance < viewWidth)
        {
            OnSelectHandler(index);
        }
        else
        {
            float diff = 0;
            if (distance >= viewWidth)
            {
                diff = distance - viewWidth;
            }
            if (distance <= 0)
            {
                diff = distance;
            }
            _scrollView.MoveRelative(new Vector3(-diff, 0, 0));
            OnSelectHandler(index);
        }
    }

    /// <summary>
    /// Deselects every card, then for a valid index selects it, records it and refreshes the
    /// header. An invalid index leaves no card selected and _curIndex unchanged.
    /// </summary>
    void OnSelectHandler(int index)
    {
        for (int i = 0, count = _elements.Count; i < count; ++i)
        {
            _elements[i].SetSelected(false);
        }

        if (index < 0 || index >= _elements.Count)
        {
            return;
        }

        _elements[index].SetSelected(true);
        _curIndex = index;
        UpdateTrialInfo();
    }

    #region EVENTS
    public void OnRedeemClick()
    {
        var parameter = new DungeonAncientStoreDialog.Parameter();
        parameter.group = "merlin_trials_shop";
        UIManager.inst.OpenDlg("DragonKnight/DungeonAncientStoreDialog", parameter, true, true, true);
    }

    public void OnTotalRankClick()
    {
        UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsRankDlg", new MerlinTrialsRankDlg.Parameter()
        {
            rankType = MerlinTrialsRankDlg.RankType.TOTAL
        },
       true, true, true);
    }

    public void OnTrialsProgressClick()
    {
        UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsProgressDlg", null, true, true, true);
    }
    #endregion
}
