/*
 * Loads country entries from a JSON text asset on wake and clones one list item per entry, then
 * reports choices to the callback given to SetSelectedCallback. A click fires that callback, marks
 * only the clicked entry and hides the list; SetSelected marks and reports by code without hiding,
 * and CurrentSelect reads the marked entry back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using I2.Loc;

public class CountryCodeSelector : MonoBehaviour
{

    public class CountryData
    {
        public string key;
        public string code;
        public string ToString()
        {
            // Declared without override, so this runs only through a CountryData-typed reference,
            // as in SetData; code 34 with localized name Spain yields Spain (+34).
            return string.Format("{0} (+{1})", ScriptLocalization.Get(key), code);
        }
    }

    [SerializeField]
    private CountryCodeItem _countryCodeItem;

    [SerializeField]
    private UITable _table;

    [SerializeField]
    private UIScrollView _scrollView;

	protected System.Action<CountryData> _selectCallback;

    private List<CountryData> _allCountryData = new List<CountryData>();


    protected List<CountryCodeItem> _allCountryCodeItem = new List<CountryCodeItem>();

	// Use this for initialization
	void Awake() {
        TextAsset assetNode = AssetManager.Instance.Load("TextAsset/CountryCode/country_code", null) as TextAsset;

        if ( assetNode )
        {
            // If the asset fails to load, the list stays empty and no items are built.
            _allCountryData = JsonReader.Deserialize<List<CountryData>>( assetNode.text );
        }

        AssetManager.Instance.UnLoadAsset("TextAsset/CountryCode/country_code"); 

        // The template item is hidden; each entry gets an active clone under the table.
        _countryCodeItem.gameObject.SetActive( false );

        if ( _allCountryCodeItem.Count <= 0 )
        {
            foreach ( CountryData c in _allCountryData )
            {
                CountryCodeItem item = CreateCountryCodeItem();
                item.SetData( c, OnCountryCodeSelected );
            }


            _table.Reposition();
            _scrollView.ResetPosition();
        }

	}

    public void SetSelectedCallback(System.Action<CountryData> callback)
    {_selectCallback = callback;}

    public void SetVisible(bool visible)
    { 
        this.gameObject.SetActive(visible); 
    }

    public void SetSelected(string code)
    {
        for (int i = 0; i < _allCountryCodeItem.Count ; ++i)
        { 
            CountryCodeItem c = _allCountryCodeItem[i];
            // Codes are compared as strings, so every item whose code matches is marked and each
            // match fires the callback.
            bool bSelected = (c.CountryData.code == code);
            c.IsSelected = bSelected;

            if (bSelected)
            {
                _selectCallback(c.CountryData);
            }
        }
    }

    protected CountryCodeItem CreateCountryCodeItem()
    {
        GameObject item = Utils.DuplicateGOB(_countryCodeItem.gameObject, _table.transform, true);
        item.SetActive(true);
        CountryCodeItem countryCodeItem = item.GetComponent<CountryCodeItem>();
        _allCountryCodeItem.Add( countryCodeItem );
        return countryCodeItem;
    }

    protected void OnCountryCodeSelected(CountryCodeItem countryCodeItem)
    {

        if (_selectCallback != null)
        {
            _selectCallback(countryCodeItem.CountryData);
        }

        foreach (CountryCodeItem c in _allCountryCodeItem)
        {
            // Compared by reference, so only the clicked item's own data object stays marked.
            c.IsSelected = (c.CountryData == countryCodeItem.CountryData);
        }
        SetVisible(false);
    }

    public void OnBackGroundClicked()
    {
        SetVisible(false);
    }

    public CountryData CurrentSelect
    {
        get
        {
            foreach (CountryCodeItem c in _allCountryCodeItem)
            {
                if (c.IsSelected)
                {
                    return c.CountryData;
                }
            }
            // With no item marked the first item is returned; an empty list throws here.
            return _allCountryCodeItem[0].CountryData;
        }
    }
}
