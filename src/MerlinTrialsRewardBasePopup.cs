using UI;

/// <summary>
/// The base of the trial reward popups: the reward they hand out, the collect notice and closing.
/// </summary>
public class MerlinTrialsRewardBasePopup : Popup
{
    protected virtual long GetRewardId()
    {
        return 0;
    }

    protected void ShowCollectEffect()
    {
        UIManager.inst.toast.Show(Utils.XLAT("toast_trial_rewards_collect_success"), null, 3f, true);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
