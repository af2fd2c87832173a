/// <summary>
/// Runs the extra-data step of the splash loading sequence. Prepare first marks the phase finished
/// through Finish. It then calls Initialize on a series of payload singletons and notifies the
/// alliance, activity and alliance-war managers that the game mode is ready. So the phase is
/// reported complete before any of those initializers run.
/// </summary>
public class LoadExtraDataState : LoadBaseState
{
    private int _total;
    private int _count;

    public LoadExtraDataState()
    {

    }

    public override string Key
    {
        get { return "LoadExtraDataState"; }
    }
    protected override SplashDataConfig.Phase CurrentPhase
    {
        get { return SplashDataConfig.Phase.LoadExtraData; }
    }

    protected override void Prepare()
    {
        // Runs before SendLoader, so Finish and the preloader notification happen before any
        // payload or manager is initialized.
        ImmediatelyLoader();
        SendLoader();
    }

    private void SendLoader()
    {
        MarksmanPayload.Instance.Initialize();
        IAPStorePackagePayload.Instance.Initialize();
        IapRebatePayload.Instance.Initialize();
        RebateByRechargePayload.Instance.Initialize();
        JackpotPayload.Instance.Initialize();
        SuperLoginPayload.Instance.Initialize();
        KingdomBuffPayload.Instance.Initialize();
        LotteryDiyPayload.Instance.Initialize();
        DicePayload.Instance.Initialize();
        TradingHallPayload.Instance.Initialize();
        AnniversaryIapPayload.Instance.Initialize();
        
        PlayerData.inst.allianceWarManager.OnGameModeReady();
        ActivityManager.Intance.OnGameModeReady();
        AccountManager.Instance.LogUserInfo();
        AllianceManager.Instance.OnGameModeReady();
        SubscriptionSystem.Instance.RequestSubscribeDataNonBlock();
        IAPDailyRechargePackagePayload.Instance.Initialize();
        AuctionHelper.Instance.Initialize();
        ChatAndMailConstraint.Instance.Initialize();
    }

    private void ImmediatelyLoader()
    {
        Finish();
    }

    private void OnLoadCallBack(bool success, object result)
    {
        _count++;
        if (_count == _total)
            Finish();
    }

    protected override void Finish()
    {
        // Once IsDestroy is set, this returns without calling the base Finish, notifying Preloader
        // or refreshing progress.
        if (IsDestroy) return;
        base.Finish();
        Preloader.OnLoadExtraDataFinish();
        // Progress is refreshed only after Preloader has been told that this phase ended.
        RefreshProgress();
    }
}
