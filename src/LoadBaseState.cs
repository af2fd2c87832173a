/// <summary>
/// A stage of the start: Preloader runs it, it prepares and then finishes.
/// </summary>
public abstract class LoadBaseState
{
    public virtual string Key
    {
        get { return GetType().Name; }
    }

    protected virtual SplashDataConfig.Phase CurrentPhase
    {
        get { return SplashDataConfig.Phase.Logo; }
    }

    public void Run()
    {
        Prepare();
    }

    protected virtual void Prepare()
    {
        Finish();
    }

    protected virtual void Finish()
    {
    }
}
