/*
 * Checks the country code selector built from its prefab against the country list in resources:
 * row order and layout, tap selection, selecting by dialing code, and a missing list. Open brings
 * the game up, instantiates the prefab (running Awake, which builds the rows) and records every
 * key the selector reports.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CountryTests
{
    private static readonly List<string> reported = new List<string>();

    // The selector as a screen holds it: its prefab instantiated into the scene, which runs Awake.
    private static CountryCodeSelector Open()
    {
        TestGame.Start();
        reported.Clear();
        GameObject prefab = Placeholder.Build(typeof(CountryCodeSelector));
        // The template row's select tag is switched off in the prefab before instantiation, so the
        // rows built from it start unmarked.
        prefab.transform.FindChild("_countryCodeItem").FindChild("_rootSelectTag").gameObject.SetActive(false);
        CountryCodeSelector selector = Object.Instantiate(prefab).GetComponent<CountryCodeSelector>();
        selector.SetSelectedCallback(c => reported.Add(c.key));
        return selector;
    }

    private static CountryCodeItem[] Rows(CountryCodeSelector selector)
    {
        // Includes inactive objects and then drops the entry without CountryData, which is the
        // template rather than a built row.
        return selector.GetComponentsInChildren<CountryCodeItem>(true).Where(r => r.CountryData != null).ToArray();
    }

    private static bool[] Marks(CountryCodeSelector selector)
    {
        return Rows(selector).Select(r => r.IsSelected).ToArray();
    }

    [Fact]
    public void SelectorListsTheFileInOrderAndATapMarksOnlyThatRow()
    {
        CountryCodeSelector selector = Open();
        CountryCodeItem[] rows = Rows(selector);
        Assert.Equal(new[] { "United States (+1)", "Canada (+1)", "United Kingdom (+44)", "France (+33)", "Germany (+49)", "Japan (+81)" },
            rows.Select(r => r.GetComponentInChildren<UILabel>().text));
        // One row per file entry, in file order, stacked 100 units apart.
        Assert.Equal(new[] { 0f, -100f, -200f, -300f, -400f, -500f }, rows.Select(r => r.transform.localPosition.y));
        Assert.Equal(6, selector.GetComponentsInChildren<CountryCodeItem>().Length);

        // A tap reports that row once, marks only that row and hides the selector.
        rows[1].OnClicked();
        Assert.Equal(new[] { "country_ca_name" }, reported);
        Assert.Equal(new[] { false, true, false, false, false, false }, Marks(selector));
        Assert.Equal("country_ca_name", selector.CurrentSelect.key);
        Assert.False(selector.gameObject.activeSelf);
    }

    [Fact]
    public void SetSelectedMarksAndReportsEveryRowWithThatCode()
    {
        CountryCodeSelector selector = Open();
        // Code 1 is shared by the United States and Canada, so both rows are reported and marked.
        selector.SetSelected("1");
        Assert.Equal(new[] { "country_us_name", "country_ca_name" }, reported);
        Assert.Equal(new[] { true, true, false, false, false, false }, Marks(selector));

        selector.SetSelected("33");
        Assert.Equal(new[] { false, false, false, true, false, false }, Marks(selector));
        Assert.Equal("country_fr_name", selector.CurrentSelect.key);

        // An unknown code reports nothing, sets CurrentSelect to the first row and leaves the
        // selector shown.
        selector.SetSelected("999");
        Assert.Equal(3, reported.Count);
        Assert.Equal("country_us_name", selector.CurrentSelect.key);
        Assert.True(selector.gameObject.activeSelf);
    }

    [Fact]
    public void MissingListBuildsNoRows()
    {
        TestGame.Start();
        // Registering null for the list's path means Awake finds no file and builds no rows.
        Resources.Register("TextAsset/CountryCode/country_code", null);
        CountryCodeSelector selector = Object.Instantiate(Placeholder.Build(typeof(CountryCodeSelector))).GetComponent<CountryCodeSelector>();
        Assert.Empty(selector.GetComponentsInChildren<CountryCodeItem>());
    }
}
