/// <summary>
/// Merlin trial data reached from outside the trial screens: the Merlin coin's image.
/// </summary>
public class MerlinTrialsPayload
{
    private static MerlinTrialsPayload _instance;

    public static MerlinTrialsPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MerlinTrialsPayload();
            }
            return _instance;
        }
    }

    public string MerlinCoinImagePath
    {
        get { return "Texture/ItemIcons/item_merlin_coin"; }
    }
}
