using System;
using UI;

/// <summary>
/// A day's trial reward; the reward popup itself is not part of this program, only opening it.
/// </summary>
public class MerlinTrialsRewardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public int indexOfData;
        public int dayOfWeek;
        public long challengeCount;
        public MerlinTrialsMainInfo merlinMainInfo;
        public Action onRewardClaimedSuccess;
    }
}
