/*
 * A category tab that shows or hides its selected label's parent. SetData stores the category,
 * preselects the tab only when it is "all", and gives both labels the same text. Clicking an
 * unselected tab resets every sibling tab under the same parent, selects this one and passes its
 * category to OnCategoryClicked; clicking the selected tab does nothing.
 */
using System;
using UnityEngine;

public class MerlinTrialsExchangeCatalog : MonoBehaviour
{
    [SerializeField]
    UILabel _labelSelected;
    [SerializeField]
    UILabel _labelUnselected;

    string _category;
    bool _selected;

    public Action<string> OnCategoryClicked;

    public void SetData(string category)
    {
        _category = category;
        ResetCategory(_category == "all");
        UpdateUI();
    }

    public void ResetCategory(bool showSelected = false)
    {
        _selected = showSelected;
        NGUITools.SetActive(_labelSelected.transform.parent.gameObject, showSelected);
    }

    public void OnCategoryClick()
    {
        if (_selected)
        {
            return;
        }

        ResetAllCategory();
        ResetCategory(true);

        if (OnCategoryClicked != null)
        {
            OnCategoryClicked(_category);
        }
    }

    void ResetAllCategory()
    {
        // The search from the parent includes this tab, which is reselected right after.
        var catalogArray = transform.parent.GetComponentsInChildren<MerlinTrialsExchangeCatalog>();
        if (catalogArray != null)
        {
            foreach (var catalog in catalogArray)
            {
                catalog.ResetCategory(false);
            }
        }
    }

    void UpdateUI()
    {
        _labelSelected.text = _labelUnselected.text = MerlinTrialsPayload.Instance.GetCategoryContent(_category);
    }
}
