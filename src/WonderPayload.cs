/*
 * Keeps one shared copy of the player's wonder score and claimed reward IDs, filled by the
 * Wonder:getUserScoreRewardInfo request, and derives a red-tip flag from them. Initialize
 * subscribes to the wonder_score_rewards_updated push, which only raises the flag; Dispose
 * unsubscribes and resets score, flag and claimed list. RedTipCount compares the cached score with
 * the configured reward list, so it is only meaningful after LoadUserScoreRewardInfo has
 * succeeded.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;

public class WonderPayload
{
    private static WonderPayload instance;

    public static WonderPayload Instance
    {
        get
        {
            if (instance == null)
                instance = new WonderPayload();
            return instance;
        }
    }

    /// <summary>
    /// Holds reward IDs as strings converted from the server's received array; the property returns
    /// this same list object.
    /// </summary>
    readonly List<string> claimedRewardList = new List<string>();
    public List<string> CliamedRewardList
    {
        get
        {
            return claimedRewardList;
        }
    }

    private long userScore;

    public long UserScore
    {
        get
        {
            return userScore;
        }
        set
        {
            userScore = value;
        }
    }

    private bool hasRedTip;

    public bool HasRedTip
    {
        get
        {
            // True when any reward is claimable or a push or SetPushState raised the flag, so
            // clearing the flag alone does not hide the tip while rewards are pending.
            return RedTipCount > 0 || hasRedTip;
        }
    }

    public int RedTipCount
    {
        get
        {
            var rewards = ConfigManager.inst.DB_WonderScoreRewards.RewardInfoList;
            int count = 0;
            if (rewards!=null)
            foreach (var reward in rewards)
            {
                // A reward counts when the score strictly exceeds its requirement and its ID is
                // unclaimed; score 500 against ScoreReq 500 is not counted, 501 is.
                if (UserScore > reward.ScoreReq && !claimedRewardList.Contains(reward.ID))
                    count++;
            }
            return count;
        }

    }

    public System.Action OnUserScoreReady;

    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("wonder_score_rewards_updated").AddEvent(OnWonderRewardPushed);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("wonder_score_rewards_updated").RemoveEvent(OnWonderRewardPushed);
        ClearCachedData();
    }

    private void ClearCachedData()
    {
        hasRedTip = false;
        UserScore = 0;
        claimedRewardList.Clear();
    }

    private void OnWonderRewardPushed(object data)
    {
        hasRedTip = true;
    }

    public void SetPushState(bool show)
    {
        hasRedTip = show;
    }

    public void LoadUserScoreRewardInfo(System.Action callback = null)
    {
        MessageHub.inst.GetPortByAction("Wonder:getUserScoreRewardInfo").SendLoader(null, (ret, data) =>
        {
            if (!ret)
                return;
            Hashtable ht = data as Hashtable;
            if (ht == null)
                return;
            if (ht.ContainsKey("score") && ht["score"] != null)
                long.TryParse(ht["score"].ToString(), out userScore);
            if (ht.ContainsKey("received") && ht["received"] != null)
            {
                ArrayList list = ht["received"] as ArrayList;
                // The claimed list is replaced only when the response has a received entry;
                // otherwise the earlier IDs stay.
                claimedRewardList.Clear();
                foreach (object reward in list)
                {
                    claimedRewardList.Add(reward.ToString());
                }
            }
            // OnUserScoreReady fires before the per-call callback, and neither runs when the
            // request fails or the data is not a Hashtable.
            if(OnUserScoreReady != null)
                OnUserScoreReady();
            if (callback != null)
                callback();
        }, true, false);
    }
}
