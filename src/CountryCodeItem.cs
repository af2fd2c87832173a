/*
 * Displays one country entry: SetData stores the entry and a click handler and fills the label,
 * and OnClicked hands this item back to that handler when one was set.
 */
using UnityEngine;
using I2.Loc;

public class CountryCodeItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelCountry;
    [SerializeField]
    private GameObject _rootSelectTag;

	protected System.Action<CountryCodeItem> OnClickedCallback;

    private CountryCodeSelector.CountryData _countryData;

    public CountryCodeSelector.CountryData CountryData
    {
        get
        {
            return _countryData;
        }
    }

    public void SetData(CountryCodeSelector.CountryData countryData, System.Action<CountryCodeItem> clickedCallback)
    {
        _countryData = countryData;
        OnClickedCallback = clickedCallback;
        _labelCountry.text = countryData.ToString();
    }

    public bool IsSelected
    {
        set
        {
            _rootSelectTag.SetActive(value);
        }
        get
        {
            // Selection has no separate field; the marker object's own active flag is the state
            // read back here.
            return _rootSelectTag.activeSelf;
        }
    }

    public void OnClicked()
    {
        if (null != OnClickedCallback)
        {
            OnClickedCallback(this);
        }
    }
}
