using System.Collections.Generic;
using UI;

/// <summary>
/// Lists the rank rewards of the alliance war or of a round.
/// </summary>
public class AllianceRewardInstructionPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public List<RankRewardInfo> AllRewardData;
        public RoundData _RoundData;
    }
}
