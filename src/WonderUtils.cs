/*
 * Helpers for the kingdom's wonder and its four towers, combining fixed map coordinates, the local
 * wonder and tower databases, game config values and server requests. Location helpers map between
 * tile coordinates and tower IDs 1 to 4, with the wonder as fallback. Occupation helpers count
 * held sites, optionally for one alliance, and turn that count into a benefit rate read from
 * config keys suffixed with the count. Request helpers send wonder or kingdom requests and pass a
 * parsed capacity or raw data to callbacks or popups. Nested classes decode the occupy-time
 * ranking response, and a static table keeps a counter per tile ID.
 */
using DB;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UI;

public static class WonderUtils
{
    private static readonly Coordinate WONDER = new Coordinate(0, 640, 1274);
    private static readonly Coordinate TOWER1 = new Coordinate(0, 640, 1270);
    private static readonly Coordinate TOWER2 = new Coordinate(0, 648, 1278);
    private static readonly Coordinate TOWER3 = new Coordinate(0, 640, 1286);
    private static readonly Coordinate TOWER4 = new Coordinate(0, 632, 1278);

    public static bool IsWonder(Coordinate location)
    {
        // Only X and Y are compared, so a wonder location in any kingdom matches regardless of K.
        return location.X == WONDER.X && location.Y == WONDER.Y;
    }

    public static Coordinate GetWonderLocation()
    {
        return WONDER;
    }

    public static Coordinate GetWonderTowerLocation(long wonderTowerId)
    {
        if (wonderTowerId >= 1 && wonderTowerId <= 4)
        {
            // IDs are shifted to zero-based cases; for example ID 3 becomes case 2 and returns
            // TOWER3.
            switch (wonderTowerId - 1)
            {
                case 0:
                    {
                        return TOWER1;
                    }
                case 1:
                    {
                        return TOWER2;
                    }
                case 2:
                    {
                        return TOWER3;
                    }
                case 3:
                    {
                        return TOWER4;
                    }
            }
        }

        // Any ID outside 1 to 4 yields the wonder's location instead of failing.
        return WONDER;
    }

    public static bool IsWonderTower(Coordinate location)
    {
        return location.X == TOWER1.X && location.Y == TOWER1.Y
            || location.X == TOWER2.X && location.Y == TOWER2.Y
            || location.X == TOWER3.X && location.Y == TOWER3.Y
            || location.X == TOWER4.X && location.Y == TOWER4.Y;
    }

    public static long GetWonderTowerID(Coordinate location)
    {
        if ((location.X == TOWER1.X) && (location.Y == TOWER1.Y))
        {
            return 1;
        }

        if ((location.X == TOWER2.X) && (location.Y == TOWER2.Y))
        {
            return 2;
        }

        if ((location.X == TOWER3.X) && (location.Y == TOWER3.Y))
        {
            return 3;
        }

        if ((location.X == TOWER4.X) && (location.Y == TOWER4.Y))
        {
            return 4;
        }

        // 0 means the location is not one of the four towers; like IsWonder, K is ignored.
        return 0;
    }

    public static void LoadWonderMaxTroopCount(long kingdomId, Action<long> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("kingdom_id", kingdomId);
        RequestManager.inst.SendRequest("wonder:loadWonderData", postData, (ret, data) =>
        {
            // When the request fails the callback is not called at all, so callers must not wait
            // on it for that case.
            if (ret)
            {
                // Stays 0 if the response is not a Hashtable or lacks capacity, and the callback
                // still receives that 0.
                long maxTroopCount = 0;

                Hashtable hashtable = data as Hashtable;
                if (hashtable != null)
                {
                    DatabaseTools.UpdateData(hashtable, "capacity", ref maxTroopCount);
                    // Only the wonder load also hands the response to WonderFlagManager; the tower
                    // variant below does not.
                    WonderFlagManager.Instance.Parse(hashtable);
                }

                if (callback != null)
                {
                    callback(maxTroopCount);
                }
            }
        }, true);
    }

    public static void LoadWonderTowerMaxTroopCount(long kingdomId, long towerId, Action<long> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("kingdom_id", kingdomId);
        postData.Add("tower_id", towerId);
        RequestManager.inst.SendRequest("wonder:loadWonderTowerData", postData, (ret, data) =>
        {
            if (ret)
            {
                long maxTroopCount = 0;

                Hashtable hashtable = data as Hashtable;
                if (hashtable != null)
                {
                    DatabaseTools.UpdateData(hashtable, "capacity", ref maxTroopCount);
                }

                if (callback != null)
                {
                    callback(maxTroopCount);
                }
            }
        }, true);
    }

    public static void LoadWonderCapacity(long kingdomID, Action<long> callback)
    {
        Hashtable postData = new Hashtable();
        // This endpoint takes the kingdom as world_id, unlike the load requests, which use
        // kingdom_id.
        postData.Add("world_id", kingdomID);
        RequestManager.inst.SendRequest("wonder:getWonderCapacity", postData, (ret, data) =>
        {
            if (ret)
            {
                long capacity = 0;
                Hashtable hashtable = data as Hashtable;
                if (hashtable != null)
                {
                    DatabaseTools.UpdateData(hashtable, "capacity", ref capacity);
                }

                if (callback != null)
                {
                    callback(capacity);
                }
            }
        }, true);
    }

    public static void LoadWonderTowerCapacity(long kingdomID, long towerID, Action<long> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("world_id", kingdomID);
        postData.Add("tower_id", towerID);
        // Same endpoint as LoadWonderCapacity; only the added tower_id distinguishes the tower
        // request.
        RequestManager.inst.SendRequest("wonder:getWonderCapacity", postData, (ret, data) =>
        {
            if (ret)
            {
                long capacity = 0;
                Hashtable hashtable = data as Hashtable;
                if (hashtable != null)
                {
                    DatabaseTools.UpdateData(hashtable, "capacity", ref capacity);
                }

                if (callback != null)
                {
                    callback(capacity);
                }
            }
        }, true);
    }

    public static string GetWonderTowerName(int towerId)
    {
        if (towerId >= 1 && towerId <= 4)
        {
            // Builds the localization key from the ID, for example 2 gives
            // throne_miniwonder_2_name; other IDs return an empty string.
            return Utils.XLAT("throne_miniwonder_" + towerId + "_name");
        }

        return string.Empty;
    }

    public static string GetWonderTowerPrefabName(int towerId)
    {
        switch (towerId)
        {
            case 1:
                {
                    return "tower_northern01_01";
                }

            case 2:
                {
                    return "tower_northern01_02";
                }

            case 3:
                {
                    return "tower_northern02_01";
                }

            case 4:
                {
                    return "tower_northern02_02";
                }

            // Unknown IDs fall back to the first tower's prefab, so a caller always gets a
            // loadable name.
            default:
                {
                    return "tower_northern01_01";
                }
        }
    }

    public static void ShowKingdomTreasury(long kingdomId)
    {
        Hashtable postData = new Hashtable();
        postData.Add("kingdom_id", kingdomId);
        RequestManager.inst.SendRequest("king:loadTreasuryHouseData", postData, (ret, data) =>
        {
            if (ret)
            {
                // The popup is opened only on success, with the raw response passed as its
                // Hashtable data.
                UIManager.inst.OpenPopup("Wonder/KingdomTreasuryPopup", new KingdomTreasuryPopup.Parameter
                {
                    kingdomTreasuryData = data as Hashtable
                });
            }
        }, true);
    }

    public static void ShowSpecialPeaceshieldOccupyPopup(ArrayList kingdomList)
    {
        var kingdomListStr = string.Empty;
        // A null list shows nothing; an empty list still opens the box with an empty kingdom list.
        if (kingdomList == null) { return; }

        for (int i = 0; i < kingdomList.Count; i++)
        {
            // Each kingdom gets a # prefix and all but the last a trailing comma, so entries 12
            // and 34 produce #12,#34.
            kingdomListStr += (string.Format("#{0}", kingdomList[i].ToString()));
            if (i < kingdomList.Count - 1)
            {
                kingdomListStr += ",";
            }
        }
        var paras = new MessageBox.Parameter();
        paras.Title = Utils.XLAT("throne_invasion_already_protected_name");
        paras.Content = I2.Loc.ScriptLocalization.GetWithPara("throne_invasion_defeat_king_forces_description", new Dictionary<string, string> { { "0", kingdomListStr } }, true);
        UIManager.inst.OpenPopup("MessageBox", paras);
    }

    public static void ShowSpecialPeaceshieldRecapturePopup(long time)
    {
        var paras = new MessageBox.Parameter();
        paras.Title = Utils.XLAT("throne_invasion_already_protected_name");
        paras.updateTime = true;
        paras.time = time;
        // time is an absolute timestamp; the text shows the time left from the current server
        // time, and the box also receives the timestamp with updateTime set.
        paras.Content = I2.Loc.ScriptLocalization.GetWithPara("throne_invasion_kingdom_recaptured_description", new Dictionary<string, string> { { "0", Utils.FormatTime(time - NetServerTime.inst.ServerTimestamp, false, false, true) } }, true);
        UIManager.inst.OpenPopup("MessageBox", paras);
    }

    public static int GetWonderCurrentOccupyCount(long worldId, long allianceId)
    {
        int count = 0;
        // Tower IDs 1 to 4 plus the wonder give a count from 0 to 5.
        for (int i = 1; i <= 4; i++)
        {
            var towerData = DBManager.inst.DB_WonderTower.Get(i, worldId);
            if (towerData != null && towerData.OWNER_ALLIANCE_ID > 0)
            {
                // An allianceId of 0 or below counts sites held by any alliance; a positive ID
                // counts only that alliance's sites.
                if (allianceId <= 0 || (allianceId > 0 && allianceId == towerData.OWNER_ALLIANCE_ID))
                    count++;
            }
        }

        var wonderData = DBManager.inst.DB_Wonder.Get(worldId);
        if (wonderData != null && wonderData.OWNER_ALLIANCE_ID > 0)
        {
            if (allianceId <= 0 || (allianceId > 0 && allianceId == wonderData.OWNER_ALLIANCE_ID))
                count++;
        }
        return count;
    }

    public static int GetWonderOccupyCount(long worldId, long allianceId)
    {
        int count = 0;
        // With the default of 0, every currently held site counts; otherwise a site counts only
        // after being held that long, for example minHoldTime 3600 excludes a tower held for 1800.
        long minHoldTime = ConfigManager.inst.DB_GameConfig.GetLongValue("wonder_defense_benefit_valuable_time", 0);
        for (int i = 1; i <= 4; i++)
        {
            var towerData = DBManager.inst.DB_WonderTower.Get(i, worldId);
            if (towerData != null && towerData.OWNER_ALLIANCE_ID > 0 && NetServerTime.inst.ServerTimestamp - towerData.HoldStartTime >= minHoldTime)
            {
                if (allianceId <= 0 || (allianceId > 0 && allianceId == towerData.OWNER_ALLIANCE_ID))
                    count++;
            }
        }

        var wonderData = DBManager.inst.DB_Wonder.Get(worldId);
        if (wonderData != null && wonderData.OWNER_ALLIANCE_ID > 0 && NetServerTime.inst.ServerTimestamp - wonderData.HoldStartTime >= minHoldTime)
        {
            if (allianceId <= 0 || (allianceId > 0 && allianceId == wonderData.OWNER_ALLIANCE_ID))
                count++;
        }

        return count;
    }

    public static int GetWonderOccupyCount(long allianceId = 0)
    {
        // Uses the kingdom of the current map position.
        return GetWonderOccupyCount(PVPSystem.Instance.Map.CurrentKXY.K, allianceId);
    }

    public static float GetKingdomWarBenefitPercent(long allianceId = 0)
    {
        // Without a map there is no current kingdom, so the rate is 0.
        if (PVPSystem.Instance.Map != null)
        {
            return GetKingdomWarBenefitPercentByKingdomId(PVPSystem.Instance.Map.CurrentKXY.K, allianceId);
        }
        return 0;
    }

    public static float GetKingdomWarBenefitPercentByKingdomId(long worldId, long allianceId = 0)
    {
        int occupyCount = GetWonderOccupyCount(worldId, allianceId);
        // The occupy count selects the config key, for example 3 reads
        // wonder_benefit_increase_rate_3; a missing key gives 0.
        var benefit = ConfigManager.inst.DB_GameConfig.GetDoubleValue("wonder_benefit_increase_rate_" + occupyCount, 0);
        return (float)benefit;
    }

    public static float GetKingdomWarBenefitPercentByOccupyCount(int occupyCount)
    {
        var benefit = ConfigManager.inst.DB_GameConfig.GetDoubleValue("wonder_benefit_increase_rate_" + occupyCount, 0);
        return (float)benefit;
    }

    public static bool IsWonderTowerOccupyByYou(TileData tileData)
    {
        if (tileData != null && tileData.TileType == TileType.WonderTower)
        {
            // Occupied by you here means the local player has a troop stationed on the tower, not
            // that their alliance owns it.
            if (tileData.WonderTowerData != null && tileData.WonderTowerData.MyTroopId > 0)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsWonderOccupyByYou(TileData tileData)
    {
        if (tileData != null && tileData.TileType == TileType.Wonder)
        {
            if (tileData.WonderData != null && tileData.WonderData.MyTroopId > 0)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsWonderTowerOccupyByYouWithDragon(TileData tileData)
    {
        if (tileData != null && tileData.TileType == TileType.WonderTower)
        {
            if (tileData.WonderTowerData != null && tileData.WonderTowerData.MyTroopId > 0)
            {
                // A troop ID with no cached march gives false rather than failing.
                MarchData marchData = DBManager.inst.DB_March.Get(tileData.WonderTowerData.MyTroopId);
                if (marchData != null)
                {
                    return marchData.withDragon;
                }
            }
        }
        return false;
    }

    public static bool IsWonderOccupyByYouWithDragon(TileData tileData)
    {
        if (tileData != null && tileData.TileType == TileType.Wonder)
        {
            if (tileData.WonderData != null && tileData.WonderData.MyTroopId > 0)
            {
                MarchData marchData = DBManager.inst.DB_March.Get(tileData.WonderData.MyTroopId);
                if (marchData != null)
                {
                    return marchData.withDragon;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Both the tower and the wonder data are checked regardless of the tile type; either one held
    /// past the minimum hold time is enough.
    /// </summary>
    public static bool IsWonderBenefitAvailableByTile(TileData tileData)
    {
        long minHoldTime = ConfigManager.inst.DB_GameConfig.GetLongValue("wonder_defense_benefit_valuable_time", 0);
        if (tileData != null)
        {
            if (tileData.WonderTowerData != null && tileData.WonderTowerData.OWNER_ALLIANCE_ID > 0 && NetServerTime.inst.ServerTimestamp - tileData.WonderTowerData.HoldStartTime >= minHoldTime)
            {
                return true;
            }
            if (tileData.WonderData != null && tileData.WonderData.OWNER_ALLIANCE_ID > 0 && NetServerTime.inst.ServerTimestamp - tileData.WonderData.HoldStartTime >= minHoldTime)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsKingdomWarBenefitAvailable(TileData tileData)
    {
        // An owner ID of 0 makes GetWonderOccupyCount count all holders, so a tile that is not a
        // wonder or tower is judged by the kingdom's total; the hold-time check then still
        // applies.
        bool result = GetKingdomWarBenefitPercent(GetWonderOwnerAllianceId(tileData)) > 0;
        result &= IsWonderBenefitAvailableByTile(tileData);
        return result;
    }

    public static bool IsMarchWonderReinforceForYou(MarchData marchData)
    {
        if (marchData != null && marchData.type == MarchData.MarchType.wonder_reinforce)
        {
            // The march counts as reinforcing you if any of the player's own marches shares its
            // target and owner alliance, which includes the march itself when it belongs to the
            // player.
            List<MarchData> marchList = DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, false);
            if (marchList != null)
            {
                for (int i = 0; i < marchList.Count; i++)
                {
                    if (marchList[i].targetLocation.Equals(marchData.targetLocation)
                    && marchList[i].ownerAllianceId == marchData.ownerAllianceId)
                        return true;
                }
            }
        }
        return false;
    }

    public static long GetWonderOwnerAllianceId(TileData tileData)
    {
        if (tileData != null)
        {
            if (tileData.TileType == TileType.WonderTower && tileData.WonderTowerData != null)
            {
                return tileData.WonderTowerData.OWNER_ALLIANCE_ID;
            }
            else if (tileData.TileType == TileType.Wonder && tileData.WonderData != null)
            {
                return tileData.WonderData.OWNER_ALLIANCE_ID;
            }
        }
        // 0 for null tiles, other tile types or tiles without wonder data.
        return 0;
    }

    public class WonderWarOccupyAllianceData
    {
        public WonderWarOccupyAllianceData(Hashtable data)
        {
            Decode(data);
        }

        public string name;
        public string acronym;
        public long worldId;
        public long allianceSymbol;
        public long leaderPortrait;
        public string leaderName;
        public string leaderIcon;
        public long holdDuration;
        public long allDuration;
        public long holdingTime;
        public long additionTime;

        public string AllianceName
        {
            get
            {
                // With an acronym the name becomes, for example, (ABC)Name; otherwise the bare
                // name is used.
                if (string.IsNullOrEmpty(acronym))
                    return name;
                else
                    return string.Format("({0}){1}", acronym, name);
            }
        }

        public void Decode(Hashtable data)
        {
            if (data == null)
                return;
            DatabaseTools.UpdateData(data, "name", ref name);
            DatabaseTools.UpdateData(data, "acronym", ref acronym);
            DatabaseTools.UpdateData(data, "world_id", ref worldId);
            DatabaseTools.UpdateData(data, "leader_name", ref leaderName);
            DatabaseTools.UpdateData(data, "leader_icon", ref leaderIcon);
            DatabaseTools.UpdateData(data, "holdDuration", ref holdDuration);
            DatabaseTools.UpdateData(data, "allDuration", ref allDuration);
            DatabaseTools.UpdateData(data, "symbol_code", ref allianceSymbol);
            DatabaseTools.UpdateData(data, "leader_portrait", ref leaderPortrait);
            // win_time_data holds two times under keys 1 and 2, read into holdingTime and
            // additionTime; fields keep their previous values when keys are absent.
            if (data.ContainsKey("win_time_data") && data["win_time_data"] != null)
            {
                var timeData = data["win_time_data"] as Hashtable;
                if (timeData != null)
                {
                    DatabaseTools.UpdateData(timeData, "1", ref holdingTime);
                    DatabaseTools.UpdateData(timeData, "2", ref additionTime);
                }
            }
        }

        public string OccupyTimeDescription
        {
            get
            {
                // The first positive time wins: holdingTime, then additionTime, then allDuration
                // even when it is 0.
                if (holdingTime > 0) return Utils.FormatTime(holdingTime, true, false, true);
                if (additionTime > 0) return Utils.FormatTime(additionTime, true, false, true);
                return Utils.FormatTime(allDuration, true, false, true);
            }
        }

        public string HoldTimeDescription
        {
            get
            {
                // holdDuration is in seconds; 90061 gives 1 day, 1 hour (25 hours modulo 24) and 1
                // minute (61 seconds divided by 60).
                long holdDay = holdDuration / 3600 / 24;
                long holdHour = holdDuration / 3600 % 24;
                long holdMinute = holdDuration % 3600 / 60;
                // One dictionary is reused, so it is cleared on each read; days and hours are
                // blank when zero, minutes are always included.
                _holdTimeParam.Clear();
                _holdTimeParam.Add("d", holdDay > 0 ? holdDay.ToString() + Utils.XLAT("chat_time_day") : string.Empty);
                _holdTimeParam.Add("h", holdHour > 0 ? holdHour.ToString() + Utils.XLAT("chat_time_hour") : string.Empty);
                _holdTimeParam.Add("m", holdMinute >= 0 ? holdMinute.ToString() + Utils.XLAT("chat_time_min") : string.Empty);
                return I2.Loc.ScriptLocalization.GetWithPara("throne_battle_continuous_occupy_time", _holdTimeParam, true);
            }
        }

        private Dictionary<string, string> _occupyTimeParam = new Dictionary<string, string>();
        private Dictionary<string, string> _holdTimeParam = new Dictionary<string, string>();
    }

    public class WonderWarOccupyTimeRankData
    {
        public WonderWarOccupyTimeRankData(Hashtable data)
        {
            Decode(data);
        }

        public long isInWorldWar;
        public bool IsInWorldWar { get { return isInWorldWar == 1; } }
        public bool underWar;
        public bool userSame;

        public WonderWarOccupyAllianceData curOccupyAllianceData;
        public WonderWarOccupyAllianceData selfOccupyAllianceData;
        public long leftTime;

        public List<WonderWarOccupyAllianceData> occupyAllianceRankData = new List<WonderWarOccupyAllianceData>();

        public void Decode(Hashtable data)
        {
            if (data == null)
                return;

            DatabaseTools.UpdateData(data, "isInWorldWar", ref isInWorldWar);
            DatabaseTools.UpdateData(data, "underWar", ref underWar);
            DatabaseTools.UpdateData(data, "user_same", ref userSame);
            DatabaseTools.UpdateData(data, "left_time", ref leftTime);
            // A missing occupyAlliance entry yields a null Hashtable, which Decode ignores,
            // leaving an object with default fields rather than null.
            curOccupyAllianceData = new WonderWarOccupyAllianceData(data["occupyAlliance"] as Hashtable);
            // When the user's alliance is the occupier, both fields refer to the same object.
            if (userSame) selfOccupyAllianceData = curOccupyAllianceData;
            else selfOccupyAllianceData = new WonderWarOccupyAllianceData(data["userAlliance"] as Hashtable);

            if (data.ContainsKey("rank"))
            {
                var rankData = data["rank"] as ArrayList;
                if (rankData != null)
                {
                    // The old ranking is cleared only when a new rank array is present; entries
                    // without a positive worldId are dropped.
                    occupyAllianceRankData.Clear();
                    for (int i = 0; i < rankData.Count; i++)
                    {
                        var rankInfo = rankData[i] as Hashtable;
                        var rankResult = new WonderWarOccupyAllianceData(rankInfo);
                        if (rankResult.worldId > 0)
                            occupyAllianceRankData.Add(rankResult);
                    }
                }
            }
        }
    }

    public static void LoadWonderWarOccupyTimeRank(long kingdomId, Action<bool, object> callback = null)
    {
        Hashtable postData = new Hashtable();
        postData.Add("kingdom_id", kingdomId);
        postData.Add("uid", PlayerData.inst.uid);
        // The callback receives the raw result; decoding into WonderWarOccupyTimeRankData is left
        // to the caller.
        MessageHub.inst.GetPortByAction("wonder:loadOccupyTimeRank").SendRequest(postData, callback, true);
    }

    public static void ShowWonderWarRankPopup(long kingdomId)
    {
        UIManager.inst.OpenPopup("Wonder/KingdomWarRankPopup", new KingdomWarRankPopup.Parameter
        {
            kingdomId = kingdomId,
        });
    }

    /// <summary>
    /// Returns when the tile's hold counts for the benefit: the later of its own start time and the
    /// moment the owner alliance reached the smallest site count with a positive rate. With that
    /// count 2 and start times 100, 300 and 500, a tile held since 100 returns 300, while one held
    /// since 500 returns 500.
    /// </summary>
    public static long GetWonderHoldStartTime(TileData tileData)
    {
        long result = 0;
        long allianceId = GetWonderOwnerAllianceId(tileData);
        // Keyed by tile ID, so only sites owned by the tile's owner alliance with a positive start
        // time are collected.
        Dictionary<long, long> startTimeByTile = new Dictionary<long, long>();
        for (int i = 1; i <= 4; i++)
        {
            var towerData = DBManager.inst.DB_WonderTower.Get(i, tileData.Location.K);
            if (towerData != null && towerData.HoldStartTime > 0 && towerData.OWNER_ALLIANCE_ID == allianceId)
            {
                var towerLocation = WonderUtils.GetWonderTowerLocation(i);
                towerLocation.K = tileData.Location.K;
                // The coordinate is given the tile's kingdom before the lookup so the tower tile
                // of the same kingdom is found.
                var towerTile = PVPMapData.MapData.GetTileAt(towerLocation);
                startTimeByTile.Add(towerTile.TileID, towerData.HoldStartTime);
            }
        }
        var wonderData = DBManager.inst.DB_Wonder.Get(tileData.Location.K);
        if (wonderData != null && wonderData.HoldStartTime > 0 && wonderData.OWNER_ALLIANCE_ID == allianceId)
        {
            var wonderLocation = WonderUtils.GetWonderLocation();
            wonderLocation.K = tileData.Location.K;
            var wonderTile = PVPMapData.MapData.GetTileAt(wonderLocation);
            startTimeByTile.Add(wonderTile.TileID, wonderData.HoldStartTime);
        }
        int effectiveCounts = 0;

        // Finds the smallest number of held sites, 1 to 5, whose config rate is positive; 0 means
        // no count gives a benefit.
        for (int i = 1; i <= 5; i++)
        {
            if (GetKingdomWarBenefitPercentByOccupyCount(i) > 0)
            {
                effectiveCounts = i;
                break;
            }
        }
        // result stays 0 when the tile itself is not among the collected sites.
        foreach (var item in startTimeByTile)
        {
            if (item.Key == tileData.TileID)
            {
                result = item.Value;
            }
        }

        List<long> sortedStartTimes = startTimeByTile.Values.ToList();
        sortedStartTimes.Sort((x, y) =>
        {
            return x.CompareTo(y);
        });

        // If the alliance holds fewer sites than the needed count, the tile's own start time is
        // returned unchanged.
        if (effectiveCounts > 0 && effectiveCounts <= sortedStartTimes.Count)
        {
            if (result <= sortedStartTimes[effectiveCounts - 1])
            {
                return sortedStartTimes[effectiveCounts - 1];
            }
        }

        return result;
    }
    /// <summary>
    /// Static, so counters live for the whole process and are shared by all callers; no method here
    /// removes entries.
    /// </summary>
    static Dictionary<long, int> _timeCounterDict = new Dictionary<long, int>();

    public static int GetTimeCounterByTileId(long tileId)
    {
        if (_timeCounterDict.ContainsKey(tileId))
        {
            return _timeCounterDict[tileId];
        }
        else
        {
            // Tiles never set read as 0.
            return 0;
        }
    }

    public static void SetTimeCounterByTileId(long tileId, int counter)
    {
        if (_timeCounterDict.ContainsKey(tileId))
        {
            _timeCounterDict[tileId] = counter;
        }
        else
        {
            // Setting either overwrites an existing counter or adds a new entry, so each tile has
            // at most one.
            _timeCounterDict.Add(tileId, counter);
        }
    }
}

/// <summary>
/// Ranking row that adds a portrait ID and a wonder name to the shared rank data.
/// </summary>
public class KingdomRankData : RankData
{
    public long Portrait { get; set; }
    public string WonderName { get; set; }
}
