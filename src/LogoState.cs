using UnityEngine;

public class LogoState : LoadBaseState
{
    public LogoState()
    {
    }

    public override string Key
    {
        get { return "LogoState"; }
    }
    protected override SplashDataConfig.Phase CurrentPhase
    {
        get { return SplashDataConfig.Phase.Logo; }
    }

    /// <summary>
    /// Finish is called twice in a row, so OnLogoFinish runs twice unless base.Finish stops a
    /// repeat.
    /// </summary>
    protected override void Prepare()
    {
        Finish();
        Finish();
    }

    protected override void Finish()
    {
        base.Finish();
        Preloader.OnLogoFinish();
    }

    public void On37SdkInited()
    {
    }
}
