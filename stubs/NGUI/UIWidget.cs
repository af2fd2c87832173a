// Replacement for the NGUI widget library (stubs/NGUI): a widget that keeps its color and size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = Color.white;

    public int height { get; set; }
}
