/*
 * Runs the logo step of the splash loading sequence. Prepare finishes it at once, and Finish
 * completes the base state before notifying Preloader.
 */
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

    protected override void Prepare()
    {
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
