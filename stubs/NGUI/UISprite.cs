// Replacement for the NGUI widget library (stubs/NGUI): a sprite that keeps its sprite name and fill.
public class UISprite : UIWidget
{
    public string spriteName { get; set; }

    public float fillAmount { get; set; } = 1f;
}
