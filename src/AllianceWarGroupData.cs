/// <summary>
/// An alliance of the player's alliance war group.
/// </summary>
public class AllianceWarGroupData
{
}
