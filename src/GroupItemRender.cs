using System;
using UnityEngine;

/// <summary>
/// A row of the alliance war group: the alliance, its ore and, in the history, its rank. A tap
/// on the row, or on its enter or back button, is reported through the events.
/// </summary>
public class GroupItemRender : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel oreLabel;
    public UILabel rankLabel;
    public GameObject selectedGo;

    public event Action<GroupItemRender> onSelectedHandler;
    public event Action<GroupItemRender> onEnterBtnClicked;
    public event Action<GroupItemRender> onBackBtnClicked;

    public AllianceWarGroupData GroupData { get; private set; }

    public bool Select
    {
        set { selectedGo.SetActive(value); }
    }

    public void FeedData(AllianceWarGroupData data, int rank = 0, bool isHistory = false)
    {
        GroupData = data;
        nameLabel.text = data.alliance_name;
        oreLabel.text = Utils.FormatThousands(data.ore.ToString());
        rankLabel.gameObject.SetActive(isHistory);
        rankLabel.text = rank.ToString();
    }

    public void OnClick()
    {
        if (onSelectedHandler != null)
            onSelectedHandler(this);
    }

    public void OnEnterBtnPressed()
    {
        if (onEnterBtnClicked != null)
            onEnterBtnClicked(this);
    }

    public void OnBackBtnPressed()
    {
        if (onBackBtnClicked != null)
            onBackBtnClicked(this);
    }
}
