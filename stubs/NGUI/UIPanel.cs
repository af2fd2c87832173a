// Replacement for the NGUI widget library (stubs/NGUI): a panel with its sorting order, width and clip offset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int sortingOrder { get; set; }

    public float width { get; set; }

    public Vector2 clipOffset { get; set; }
}
