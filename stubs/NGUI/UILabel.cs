// Replacement for the NGUI widget library (stubs/NGUI): a label that keeps its text.
public class UILabel : UIWidget
{
    public string text { get; set; }

    public bool supportEncoding { get; set; } = true;
}
