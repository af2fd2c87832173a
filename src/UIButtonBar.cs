using System;
using UnityEngine;

/// <summary>
/// A row of tabs: setting SelectedIndex selects that tab and tells OnSelectedHandler, whose
/// part it is to show the tab's content.
/// </summary>
public class UIButtonBar : MonoBehaviour
{
    public Action<int> OnSelectedHandler;

    public int SelectedIndex
    {
        set
        {
            if (OnSelectedHandler != null)
            {
                OnSelectedHandler(value);
            }
        }
    }
}
