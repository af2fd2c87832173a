using UnityEngine;

/// <summary>
/// Greys out the widgets of an object and its children, or gives them back their normal colour.
/// </summary>
public static class GreyUtility
{
    public static void Grey(GameObject go)
    {
        SetColor(go, Color.grey);
    }

    public static void Normal(GameObject go)
    {
        SetColor(go, Color.white);
    }

    private static void SetColor(GameObject go, Color color)
    {
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.color = color;
        }
    }
}
