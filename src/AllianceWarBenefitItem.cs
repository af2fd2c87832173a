using UnityEngine;

/// <summary>
/// A row of a mine's benefits: the property's name and its value.
/// </summary>
public class AllianceWarBenefitItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel valueLabel;

    public void SetData(PropertyDefinition property, double value)
    {
        nameLabel.text = property.Name;
        valueLabel.text = property.ConvertToDisplayString(value, false, true);
    }
}
