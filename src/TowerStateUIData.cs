/// <summary>
/// A tower's state, titled with the tower's name.
/// </summary>
public class TowerStateUIData : StateUIBaseData
{
    public override string Title
    {
        get
        {
            WonderTowerData tower = Data as WonderTowerData;
            return tower == null ? string.Empty : WonderUtils.GetWonderTowerName((int)tower.TowerId);
        }
    }
}
