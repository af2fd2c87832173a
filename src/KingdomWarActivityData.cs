/*
 * Decodes a kingdom war activity from a server Hashtable: top-level timers and flags go into
 * fields, and each entry of group_kingdoms becomes a KingdomInfo, kept sorted by kingdom id. The
 * war flag chooses which timestamp drives NextWarTime and RemainTime: the divide time while at
 * war, the next war time otherwise. Every KingdomInfo is stamped with the activity's next war
 * time, so it can render its own countdown or a localized in-progress label. A set score-reward
 * flag in the data also triggers a load of user score reward info.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class KingdomWarActivityData : ActivityBaseData
{
    /// <summary>
    /// Keys read from the top-level activity Hashtable in Decode.
    /// </summary>
    private struct Params
    {
        public const string NEXT_WORLD_TIME = "next_war_time";
        public const string IS_IN_WORLD_WAR = "is_in_world_war";
        public const string NEXT_DIVIDE_TIME = "next_divide_time";        
        public const string GROUP_KINGDOMS = "group_kingdoms";
        public const string HAS_USER_SCORE_REWARDS = "has_user_score_rewards";
        public const string FIGHT_OVER_LEFT_TIME = "fight_over_left_time";
    }

    /// <summary>
    /// Timestamps that RemainTime and KingdomInfo subtract NetServerTime.inst.ServerTimestamp from.
    /// </summary>
    private int _nextWarTime;
    /// <summary>
    /// Parsed as an int. IsInWar treats any non-zero value as war, while NextWarTime and RemainTime
    /// switch only on exactly 1.
    /// </summary>
    private int _isInWorldWar;
    private int _nextDivideTime;
    private bool _hasUserScoreRewards;
    private int _fightOverLeftTime;
    /// <summary>
    /// Rebuilt on every Decode and handed out directly by Datas, so callers hold the same list
    /// instance that later decodes clear and refill.
    /// </summary>
    private List<KingdomInfo> _items = new List<KingdomInfo>();

    public KingdomWarActivityData()
    {}

    public bool HasUserScoreRewards
    {
        get
        {
            return _hasUserScoreRewards;
        }
    }

    public bool IsInWar
    {
        get { return _isInWorldWar != 0; }
    }
   

    public int NextWarTime
    {
        get
        {
            // For example, with the flag at 1, divide time 5000 and war time 9000, this returns
            // 5000.
            if(_isInWorldWar == 1)
            {
                return _nextDivideTime;
            }
            return _nextWarTime;
        }
    }

    public int NextDivideTime
    {
        get { return _nextDivideTime; }
    }

    public int FightOverLeftTime
    {
        get { return _fightOverLeftTime; }
    }

    /// <summary>
    /// Seconds from now to the target that NextWarTime picks. For example, when not at war, with
    /// next war 9000 and server time 8400, the result is 600. It is negative once that moment has
    /// passed.
    /// </summary>
    public override long RemainTime
    {
        get
        {
            int time = 0;
            if(_isInWorldWar == 1)
            {
                time = _nextDivideTime - NetServerTime.inst.ServerTimestamp;
            }
            else
            {
                time = _nextWarTime - NetServerTime.inst.ServerTimestamp;
            }
            return time;
        }
    }

    /// <summary>
    /// An activity with no positive next war time counts as empty, including when the key never
    /// arrived.
    /// </summary>
    public override bool IsEmpty()
    {
        return _nextWarTime <= 0;
    }

    /// <summary>
    /// True if at least one decoded kingdom has status "fighting"; an empty list gives false.
    /// </summary>
    public bool IsFightingState
    {
        get
        {
            if(Datas == null)
            {
                return false;
            }

            for(int i = 0; i < Datas.Count; i++)
            {
                if(Datas[i].Status == Status.FIGHTING)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    /// <summary>
    /// A null source leaves all earlier state untouched. Otherwise the kingdom list is emptied, but
    /// each scalar field keeps its previous value when its key is absent or null.
    /// </summary>
    public override void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }

        _items.Clear();

        string result = string.Empty;
        if (source.ContainsKey(Params.IS_IN_WORLD_WAR) && source[Params.IS_IN_WORLD_WAR] != null)
        {
            result = source[Params.IS_IN_WORLD_WAR].ToString();
            // int.TryParse writes 0 when the text is not an integer, so a malformed value resets
            // the field instead of keeping the old one.
            int.TryParse(result, out _isInWorldWar);
        }

        if (source.ContainsKey(Params.NEXT_WORLD_TIME) && source[Params.NEXT_WORLD_TIME] != null)
        {
            result = source[Params.NEXT_WORLD_TIME].ToString();
            int.TryParse(result, out _nextWarTime);
        }

        if (source.ContainsKey(Params.NEXT_DIVIDE_TIME) && source[Params.NEXT_DIVIDE_TIME] != null)
        {
            result = source[Params.NEXT_DIVIDE_TIME].ToString();
            int.TryParse(result, out _nextDivideTime);
        }

        if(source.ContainsKey(Params.FIGHT_OVER_LEFT_TIME) && source[Params.FIGHT_OVER_LEFT_TIME] != null)
        {
            result = source[Params.FIGHT_OVER_LEFT_TIME].ToString();
            int.TryParse(result, out _fightOverLeftTime);
        }

        if(source.ContainsKey(Params.HAS_USER_SCORE_REWARDS) && source[Params.HAS_USER_SCORE_REWARDS] != null)
        {
            DB.DatabaseTools.UpdateData(source, Params.HAS_USER_SCORE_REWARDS, ref _hasUserScoreRewards);
            // The reward info is loaded only when the decoded flag is true.
            if (_hasUserScoreRewards)
                WonderPayload.Instance.LoadUserScoreRewardInfo(null);
        }

        if (source.ContainsKey(Params.GROUP_KINGDOMS) && source[Params.GROUP_KINGDOMS] != null)
        {
            ArrayList groupKingdoms = source[Params.GROUP_KINGDOMS] as ArrayList;
            // A kingdom entry that is not a Hashtable reaches KingdomInfo.Decode as null, returns
            // false and is skipped.
            for (int i = 0; i < groupKingdoms.Count; i++)
            {
                KingdomInfo info = new KingdomInfo();
                if (info.Decode(groupKingdoms[i] as Hashtable))
                {
                    // Every kingdom gets the activity's next war time, not the divide time, as the
                    // target of its GetContent countdown.
                    info.NextTime = _nextWarTime;
                    _items.Add(info);
                }
            }
        }
        // Sorted ascending by KingdomId, so the list order does not depend on the order the server
        // sent.
        _items.Sort(Compare);
    }

    public List<KingdomInfo> Datas
    {
        get
        {
            return _items;
        }
    }

    int Compare(KingdomInfo a, KingdomInfo b)
    {
        return a.KingdomId.CompareTo(b.KingdomId);
    }

    /// <summary>
    /// Status strings compared against KingdomInfo.Status.
    /// </summary>
    public struct Status
    {
        public const string UNOPEN = "unOpen";
        public const string FIGHTING = "fighting";
        public const string PROTECTED = "protected";
    }

    /// <summary>
    /// One kingdom in the war group, decoded from an entry of group_kingdoms plus an optional
    /// nested occupyAlliance table.
    /// </summary>
    public class KingdomInfo
    {
        private struct Params
        {
            public const string KINGDOM_ID = "world_id";
            public const string KINGDOM_NAME = "name";
            public const string STATUS = "state";
            public const string SUB_STATE = "sub_state";
            public const string FLAG = "flag";
            public const string SUB_STATE_CHANGE_TIME = "sub_state_change_time";
            public const string PROTECTED_END_TIME = "protected_end_time";
            public const string KING_UID = "king_uid";
            public const string MTIME = "state_change_time";
            public const string IS_IN_WORLD_WAR = "is_in_world_war";
            public const string HOLD_DURATION = "holdDuration";
            public const string OCCUPY = "occupy";
        }

        private string _kingdomName = string.Empty;
        private string _status = string.Empty;
        private string _subState = string.Empty;
        private string _flag = string.Empty;
        private int _mTime;

        private int _kingdomId;
        private int _protectedEndTime;
        private long _sub_state_change_time;
        private int _kingUid;
        private int _nextTime;
        private int _isInWar;
        private string _acronym;
        private long _allianceKingdomId;
        private string _allianceName;
        private string _kingName;
        private long _holdDuration;
        private bool _occupy;

        public KingdomInfo()
        {
        }

        /// <summary>
        /// Returns the localized "throne_invasion_in_progress" text when the kingdom's status is
        /// fighting and its own war flag is positive. Otherwise it returns the countdown to
        /// NextTime. The countdown text is formatted in every case, even when it is not used.
        /// </summary>
        public string GetContent()
        {
            int leftTime = 0;
            string toLocalizationContent = string.Empty;
            string timeText = string.Empty;

            leftTime = _nextTime - NetServerTime.inst.ServerTimestamp;
            timeText = Utils.FormatTime(leftTime, true, false, true);
            
            if(_status == KingdomWarActivityData.Status.FIGHTING && IsInWar)
            {
                toLocalizationContent = "throne_invasion_in_progress";
            }

            if(!string.IsNullOrEmpty(toLocalizationContent))
                return I2.Loc.ScriptLocalization.Get(toLocalizationContent, true);

            return timeText;
        }

        public string Status
        {
            get
            {
                return _status;
            }
        }

        public string SubState
        {
            get { return _subState; }
        }

        /// <summary>
        /// True only for a fighting kingdom whose sub state is one of the two protected values
        /// below.
        /// </summary>
        public bool CanShowSpecialState
        {
            get
            {
                if (_status == KingdomWarActivityData.Status.FIGHTING)
                {
                    if(_subState == "occupy_other_protected" 
                        || _subState == "recapture_protected")
                    return true;
                }
                return false;
            }
        }

        public int KingdomId
        {
            get
            {
                return _kingdomId;
            }
        }

        /// <summary>
        /// For example, name "North" with id 12 gives "North #12". With no name, the text
        /// Utils.XLAT returns for "id_kingdom" takes its place.
        /// </summary>
        public string KingdomName
        {
            get
            {
                if (!string.IsNullOrEmpty(_kingdomName))
                    return string.Format("{0} #{1}", _kingdomName, _kingdomId);
                else
                    return string.Format("{0} #{1}", Utils.XLAT("id_kingdom"), _kingdomId);
            }
        }

        public int MTime
        {
            get
            {
                return _mTime;
            }
        }

        /// <summary>
        /// Formats the time left until _mTime, the state change time, the same way GetContent
        /// formats the seconds it has left.
        /// </summary>
        public string GetTime()
        {
            return Utils.FormatTime(_mTime - NetServerTime.inst.ServerTimestamp, true, false, true);
        }

        public bool IsInWar
        {
            get
            {
                // Any positive parsed flag counts as in war; 0 or an unparsable value does not.
                return _isInWar > 0;
            }
        }

        public long SubStateChangeTime
        {
            get { return _sub_state_change_time; }
        }

        /// <summary>
        /// Not read from the kingdom's own data; the parent Decode sets it to the activity's next
        /// war time.
        /// </summary>
        public int NextTime
        {
            get
            {
                return _nextTime;
            }
            set
            {
                _nextTime = value;
            }
        }

        public string Acronym
        {
            get
            {
                return _acronym;
            }
        }

        public long AllianceKingdomId
        {
            get
            {
                return _allianceKingdomId;
            }
        }

        public string AllianceName
        {
            get
            {
                return _allianceName;
            }
        }

        /// <summary>
        /// For example, acronym "AB" and name "Wolves" give "(AB)Wolves". Without an acronym the
        /// alliance name comes back alone, which may be null if occupyAlliance never supplied it.
        /// </summary>
        public string AllianceNameWithAcronym
        {
            get
            {
                if (string.IsNullOrEmpty(_acronym))
                    return _allianceName;

                return string.Format("({0}){1}", _acronym, _allianceName);
            }
        }

        public string KingName
        {
            get
            {
                return _kingName;
            }
        }

        public long HoldDuration
        {
            get { return _holdDuration; }
        }

        public bool Occupy
        {
            get { return _occupy; }
        }

        /// <summary>
        /// Returns false only for a null source, and true otherwise, even if no key matched. Fields
        /// whose key is absent or null keep their earlier values. The parent creates a fresh
        /// instance per entry, so those fields stay at their defaults.
        /// </summary>
        public bool Decode(Hashtable source)
        {
            if (source == null)
            {
                return false;
            }

            string temp = string.Empty;
            if (source.ContainsKey(Params.MTIME) && source[Params.MTIME] != null)
            {
                temp = source[Params.MTIME].ToString();
                // As in the parent's Decode, a non-integer value makes TryParse store 0.
                int.TryParse(temp, out _mTime);
            }

            if (source.ContainsKey(Params.KINGDOM_ID) && source[Params.KINGDOM_ID] != null)
            {
                temp = source[Params.KINGDOM_ID].ToString();
                int.TryParse(temp, out _kingdomId);
            }

            if (source.ContainsKey(Params.KINGDOM_NAME) && source[Params.KINGDOM_NAME] != null)
            {
                _kingdomName = source[Params.KINGDOM_NAME].ToString();
            }

            if (source.ContainsKey(Params.STATUS) && source[Params.STATUS] != null)
            {
                _status = source[Params.STATUS].ToString();
            }

            if (source.ContainsKey(Params.SUB_STATE) && source[Params.SUB_STATE] != null)
            {
                _subState = source[Params.SUB_STATE].ToString();
            }

            // Unlike the other keys, there is no null check here; Utils.TryParseLong is called
            // whenever the key exists.
            if (source.ContainsKey(Params.SUB_STATE_CHANGE_TIME))
                _sub_state_change_time = Utils.TryParseLong(source, Params.SUB_STATE_CHANGE_TIME);

            if (source.ContainsKey(Params.FLAG) && source[Params.FLAG] != null)
            {
                _flag = source[Params.FLAG].ToString();
            }

            if(source.ContainsKey(Params.KING_UID) && source[Params.KING_UID] != null)
            {
                temp = source[Params.KING_UID].ToString();
                int.TryParse(temp, out _kingUid);
            }

            if(source.ContainsKey(Params.PROTECTED_END_TIME) && source[Params.PROTECTED_END_TIME] != null)
            {
                temp = source[Params.PROTECTED_END_TIME].ToString();
                int.TryParse(temp, out _protectedEndTime);
            }

            if (source.ContainsKey(Params.IS_IN_WORLD_WAR) && source[Params.IS_IN_WORLD_WAR] != null)
            {
                temp = source[Params.IS_IN_WORLD_WAR].ToString();
                int.TryParse(temp, out _isInWar);
            }

            if (source.ContainsKey(Params.HOLD_DURATION) && source[Params.HOLD_DURATION] != null)
            {
                temp = source[Params.HOLD_DURATION].ToString();
                long.TryParse(temp, out _holdDuration);
            }

            if (source.ContainsKey(Params.OCCUPY) && source[Params.OCCUPY] != null)
            {
                temp = source[Params.OCCUPY].ToString();
                // bool.TryParse accepts only text such as "True" or "false", so a numeric 1 or 0
                // leaves _occupy false.
                bool.TryParse(temp, out _occupy);
            }

            // Alliance details come from a nested table; a value that is not a Hashtable is
            // ignored.
            if(source.ContainsKey("occupyAlliance") && source["occupyAlliance"] != null)
            {
                Hashtable table = source["occupyAlliance"] as Hashtable;
                if(table != null)
                {
                    DB.DatabaseTools.UpdateData(table, "acronym", ref _acronym);
                    DB.DatabaseTools.UpdateData(table, "alliance_name", ref _allianceName);
                    DB.DatabaseTools.UpdateData(table, "king_name", ref _kingName);
                    // This world_id belongs to the occupying alliance's entry and is stored apart
                    // from the kingdom's own id.
                    DB.DatabaseTools.UpdateData(table, "world_id", ref _allianceKingdomId);
                }
            }
            return true;
        }
    }
}
