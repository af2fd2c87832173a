// Replacement for the NGUI widget library (stubs/NGUI): a button that keeps whether it is enabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled { get; set; } = true;
}
