using UnityEngine;

/// <summary>
/// A hero's portrait in its quality frame, greyed out on request, with a "new" mark until the
/// hero is first appointed.
/// </summary>
public class ParliamentHeroItem : MonoBehaviour
{
    [SerializeField] private UISprite _portrait;
    [SerializeField] private UISprite _frame;
    [SerializeField] private GameObject _newMark;

    public void SetData(LegendCardData data, bool showNew)
    {
        _portrait.spriteName = "hero_portrait_" + data.LegendId;
        NGUITools.SetActive(_newMark, showNew && PlayerPrefs.GetInt("hero_card_is_new_" + data.LegendId, 1) != 0);
    }

    public void SetGrey(int quality, bool grey)
    {
        _frame.spriteName = "hero_frame_" + quality;
        _portrait.color = grey ? Color.grey : Color.white;
    }
}
