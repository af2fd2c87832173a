// Replacement for the NGUI widget library (stubs/NGUI): a viewport that keeps the camera it draws through.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
}
