using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's side of the alliance war: the score and claimed score rewards, and the moves of
/// the player's city between its home kingdom and an opponent's.
/// </summary>
public class AllianceWarPayload
{
    private static AllianceWarPayload instance;

    public static AllianceWarPayload Instance
    {
        get
        {
            if (instance == null)
                instance = new AllianceWarPayload();
            return instance;
        }
    }

    public long UserScore;

    private readonly List<string> claimedRewardList = new List<string>();
    public List<string> CliamedRewardList
    {
        get { return claimedRewardList; }
    }

    public event Action OnUserScoreReady;

    /// <summary>
    /// As WonderPayload's: the score and, when sent, the claimed list are replaced; then
    /// OnUserScoreReady, then the callback. Nothing happens on a failed reply.
    /// </summary>
    public void LoadUserScoreRewardInfo(Action callback = null)
    {
        MessageHub.inst.GetPortByAction("AC:getUserScoreRewardInfo").SendLoader(null, (ret, data) =>
        {
            Hashtable ht = data as Hashtable;
            if (!ret || ht == null)
                return;
            DatabaseTools.UpdateData(ht, "score", ref UserScore);
            ArrayList received = ht["received"] as ArrayList;
            if (received != null)
            {
                claimedRewardList.Clear();
                foreach (object reward in received)
                    claimedRewardList.Add(reward.ToString());
            }
            if (OnUserScoreReady != null)
                OnUserScoreReady();
            if (callback != null)
                callback();
        }, true, false);
    }

    /// <summary>
    /// Asks the server where the player's city may land in that alliance's kingdom; the callback
    /// gets false when it names no tile.
    /// </summary>
    public void GetInvadePosition(long uid, long allianceId, Action<bool, Coordinate> callback)
    {
        Hashtable post = Utils.Hash("uid", uid, "alliance_id", allianceId);
        MessageHub.inst.GetPortByAction("AC:getInvadePosition").SendRequest(post, (ret, data) =>
        {
            Hashtable ht = data as Hashtable;
            long k = 0, x = 0, y = 0;
            bool found = ret && DatabaseTools.UpdateData(ht, "k", ref k) && DatabaseTools.UpdateData(ht, "x", ref x) && DatabaseTools.UpdateData(ht, "y", ref y);
            callback(found, new Coordinate((int)k, (int)x, (int)y));
        });
    }

    /// <summary>
    /// Teleports the player's city to the tile; the reply's city row moves it.
    /// </summary>
    public void GotoTarget(Coordinate location)
    {
        MessageHub.inst.GetPortByAction("AC:teleport").SendRequest(Utils.Hash("k", location.K, "x", location.X, "y", location.Y), null);
    }

    /// <summary>
    /// The player's city stands outside the player's home kingdom.
    /// </summary>
    public bool IsForeigner()
    {
        CityData city = PlayerData.inst.CityData;
        return city != null && city.Location.K != PlayerData.inst.userData.world_id;
    }

    /// <summary>
    /// Teleports the player's city back to its home kingdom; the reply's city row moves it.
    /// </summary>
    public void GotoBack()
    {
        MessageHub.inst.GetPortByAction("AC:teleportBack").SendRequest(null, null);
    }

    /// <summary>
    /// The score one ore brings per settlement, from the game config.
    /// </summary>
    public double ScorePerOre
    {
        get { return ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_score_per_ore", 0); }
    }

    /// <summary>
    /// The share of a held mine's ore carried off per robbing interval, from the game config.
    /// </summary>
    public double OreRobbingRate
    {
        get { return ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_robbing_rate", 0); }
    }
}
