using System;

/// <summary>
/// Holds the activities' data. Made by the start; it raises OnActivityFinished once, on the
/// first server second at or after the CloseTime of the alliance war it holds.
/// </summary>
public class ActivityManager
{
    public static ActivityManager Intance;

    public AllianceWarActivityData allianceWar = new AllianceWarActivityData();
    public PeakednessBattleData PeakednessBattle = new PeakednessBattleData();
    public KingdomWarActivityData kingdomWarData = new KingdomWarActivityData();

    public event Action OnActivityFinished;

    private long finishedCloseTime;

    public ActivityManager()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void OnSecond(int now)
    {
        long closeTime = allianceWar.CloseTime;
        if (closeTime > 0 && now >= closeTime && closeTime != finishedCloseTime)
        {
            finishedCloseTime = closeTime;
            if (OnActivityFinished != null)
            {
                OnActivityFinished();
            }
        }
    }
}
