using UnityEngine;

/// <summary>
/// A recruited hero's card: the hero's name in its quality colour (none for a hero the table lacks),
/// or, for shards, the shard mark and their count.
/// </summary>
public class ParliamentHeroCard : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _countLabel;
    [SerializeField] private GameObject _fragmentMark;

    public void SetData(ParliamentHeroInfo info)
    {
        if (info != null)
        {
            _nameLabel.text = info.Name;
            _nameLabel.color = info.QualityColor;
        }
        NGUITools.SetActive(_fragmentMark, false);
        _countLabel.text = "";
    }

    public void SetFragmentData(ParliamentHeroInfo info, int num)
    {
        SetData(info);
        NGUITools.SetActive(_fragmentMark, true);
        _countLabel.text = "x" + num;
    }
}
