using UnityEngine;

/// <summary>
/// One benefit row: its text, a divider line below, and for a set member the member's stars.
/// </summary>
public class HeroBookBenefitItem : MonoBehaviour
{
    [SerializeField] private UILabel _contentLabel;
    [SerializeField] private GameObject _line;
    [SerializeField] private ParliamentHeroStar _star;

    /// <summary>
    /// Sets the text; the stars hide until SetStar.
    /// </summary>
    public void SetData(string content)
    {
        _contentLabel.text = content;
        NGUITools.SetActive(_star.gameObject, false);
    }

    public void SetTextColor(Color color)
    {
        _contentLabel.color = color;
    }

    public void SetLineEnabled(bool enabled)
    {
        NGUITools.SetActive(_line, enabled);
    }

    public void SetStar(ParliamentHeroInfo info, LegendCardData data, bool showEmpty)
    {
        NGUITools.SetActive(_star.gameObject, true);
        _star.SetData(info, data, showEmpty);
    }
}
