using UI;

/// <summary>
/// Shows the alliance's reward distribution of a round: scores while the war runs, rewards to
/// hand out once it is over.
/// </summary>
public class AllianceRewardDistributionPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public RoundData roundData;
        public bool isWarRuning;
    }
}
