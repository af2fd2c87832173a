using System;
using UI;

/// <summary>
/// Lists the player's score rewards; onUserScoreClaimed runs after a claim.
/// </summary>
public class AllianceWarScoreRewardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public Action onUserScoreClaimed;
        public RoundData roundData;
        public bool warRunning;
    }
}
