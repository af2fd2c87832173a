using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The timeline of an alliance war's steps: one line per step with its start and end; the
/// content folds away when hidden.
/// </summary>
public class AllianceWarTimelineItem : MonoBehaviour
{
    public GameObject content;
    public UILabel stepsLabel;

    public void SetData(List<AllianceWarStepData> steps)
    {
        StringBuilder text = new StringBuilder();
        foreach (AllianceWarStepData step in steps)
        {
            text.AppendLine(string.Format("{0}. {1} - {2}", step.Step, Utils.FormatTimeMMDDHHMMSS(step.StartTime), Utils.FormatTimeMMDDHHMMSS(step.EndTime)));
        }
        stepsLabel.text = text.ToString().TrimEnd();
    }

    /// <summary>
    /// Shows or folds the content at once; animate is not used.
    /// </summary>
    public void ToggleShow(bool show, bool animate)
    {
        content.SetActive(show);
    }
}
