using UnityEngine;

/// <summary>
/// The help button of a screen; ID names the help topic it opens.
/// </summary>
public class HelpBtnComponent : MonoBehaviour
{
    public string ID;
}
