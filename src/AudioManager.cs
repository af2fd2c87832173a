/// <summary>
/// Plays the game's sounds. Sound output is not rebuilt: the sound playing is kept by name.
/// </summary>
public class AudioManager
{
    private static AudioManager _instance;

    public string currentSound;

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AudioManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Stops the sound playing and plays this one.
    /// </summary>
    public void StopAndPlaySound(string sound)
    {
        currentSound = sound;
    }
}
