using UnityEngine;

/// <summary>
/// An item drawn in a hero recruitment: its name and count.
/// </summary>
public class ParliamentHeroLuckyDraw : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _countLabel;

    public void SetData(ItemStaticInfo item, int num)
    {
        _nameLabel.text = item.LocName;
        _countLabel.text = "x" + num;
    }
}
