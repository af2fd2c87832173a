using UnityEngine;

/// <summary>
/// A hero's stars: one filled star per star of the card (none without a card); showEmpty adds
/// hollow stars up to the hero's highest star requirement.
/// </summary>
public class ParliamentHeroStar : MonoBehaviour
{
    [SerializeField] private UILabel _starLabel;

    public void SetData(ParliamentHeroInfo info, LegendCardData data, bool showEmpty)
    {
        int stars = data != null ? data.Star : 0;
        int max = info.AllStarRequirement.Length > 0 ? info.AllStarRequirement[info.AllStarRequirement.Length - 1] : 0;
        _starLabel.text = new string('★', stars) + (showEmpty ? new string('☆', System.Math.Max(0, max - stars)) : "");
    }
}
