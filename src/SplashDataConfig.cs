/// <summary>
/// The stages of the start.
/// </summary>
public class SplashDataConfig
{
    public enum Phase
    {
        Logo
    }
}
