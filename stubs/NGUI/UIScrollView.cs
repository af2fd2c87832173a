// Replacement for the NGUI widget library (stubs/NGUI): a scroll view that moves itself and its panel's clip.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private UIPanel cachedPanel;
    private bool homeKnown;
    private Vector3 home;

    public UIPanel panel
    {
        get
        {
            if (cachedPanel == null)
            {
                cachedPanel = GetComponent<UIPanel>() ?? gameObject.AddComponent<UIPanel>();
            }
            return cachedPanel;
        }
    }

    /// <summary>
    /// Unlike NGUI, which places the content from its bounds, this returns to the first position
    /// seen and zeros the clip offset.
    /// </summary>
    public void ResetPosition()
    {
        RememberHome();
        transform.localPosition = home;
        panel.clipOffset = new Vector2(0f, 0f);
    }

    public void MoveRelative(Vector3 relative)
    {
        RememberHome();
        transform.localPosition += relative;
        Vector2 offset = panel.clipOffset;
        panel.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
    }

    private void RememberHome()
    {
        if (!homeKnown)
        {
            homeKnown = true;
            home = transform.localPosition;
        }
    }
}
