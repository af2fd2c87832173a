/*
 * Displays an item's icon and count through the serialized ItemIconRenderer.
 */
using UnityEngine;

public class AccountMoveSlot : MonoBehaviour
{
    [SerializeField]
    private ItemIconRenderer _itemIcon;
    public void SetData( long itemId, int itemCount)
    {
        _itemIcon.SetData(itemId, string.Empty, true, itemCount);
    }
}
