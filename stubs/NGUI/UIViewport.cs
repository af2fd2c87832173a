// Replacement for the NGUI widget library (stubs/NGUI): a viewport that draws through its source camera (nothing is rendered).
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
}
