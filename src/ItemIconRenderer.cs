using UnityEngine;

/// <summary>
/// An item's icon with its count.
/// </summary>
public class ItemIconRenderer : MonoBehaviour
{
    public const string IconRoot = "Texture/ItemIcons/";

    public UITexture icon;
    public UILabel count;

    /// <summary>
    /// The icon comes from iconPath when given, else from the item's own icon path.
    /// </summary>
    public void SetData(long itemId, string iconPath, bool showCount, int itemCount)
    {
        BuilderFactory.Instance.HandyBuild(icon, string.IsNullOrEmpty(iconPath) ? IconRoot + itemId : iconPath, null);
        count.text = itemCount.ToString();
        NGUITools.SetActive(count.gameObject, showCount);
    }
}
