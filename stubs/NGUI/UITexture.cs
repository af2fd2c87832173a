// Replacement for the NGUI widget library (stubs/NGUI): a widget that shows a texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}
