/*
 * Fills one alliance building row in the ore view from static building info and optional live tile
 * data. With no data, the row shows name, icon and status, the icon is greyed, and the speed,
 * coordinate, rob-state and info widgets are hidden. With data, the amount is coloured by
 * comparing current ore to the recommended amount. Outside preparation, the row also shows an
 * attack or defence hint and, for some states, a loss rate. Coordinate clicks go to the caller's
 * callback, and the info button opens the ore detail popup for the same data.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Utilities;
using Kingdom;
using UI;

public class AllianceWarOreBuildingItem : MonoBehaviour
{
    public UILabel LabelName;
    public UILabel LabelState;
    public UILabel LabelSpeed;
    public UILabel LabelCoord;
    public UILabel LabelRobState;
    public UILabel LabelFightState;
    public UITexture TexBuilding;

    public UIButton ButtonInfo;

	public Action<Coordinate> CallbackCoordClick;

    /// <summary>
    /// Building state derived from the data in SetData; it selects which speed text is shown.
    /// </summary>
    AllianceWarOreModel.State state;
    object data;

    public void SetData(AllianceBuildingStaticInfo info, object data, Action<Coordinate> callback)
    {
        
        LabelName.text = Utils.XLAT(info.BuildName);
                
        string iconPath = AllianceBuildUtils.GetIconPathByAllianceBuildingType(info.type);
        BuilderFactory.Instance.HandyBuild(TexBuilding, iconPath, null, true, false, string.Empty);
        this.data = data;
        // The state and status text are computed even when data is null.
        state = AllianceWarOreModel.GetBuildingState(data);
        LabelState.text = GetStateStr();            
        bool dataActive = data != null;
        Utils.SetActive(LabelSpeed.gameObject, dataActive);
        Utils.SetActive(LabelCoord.gameObject, dataActive);
        Utils.SetActive(LabelRobState.gameObject, dataActive);
        Utils.SetActive(ButtonInfo.gameObject, dataActive);
        if (dataActive)
        {
            AllianceWarActivityData.AllianceWarState acState = ActivityManager.Intance.allianceWar.GetAllianceWarState();
            long currentOre = AllianceBuildUtils.GetAllianceBuildingLeftOreAmount(data);
            long recommandOre = AllianceBuildUtils.GetAllianceBuildingRecommandOreAmount(data);
            bool equal = currentOre == recommandOre;
            bool isMore = currentOre > recommandOre;
            // Neutral colour when current equals recommended, red when above, green when below.
            string colorStr = equal ? "[D2C9A5FF]" : (isMore ? "[ff0000]" : "[00ff00]");
            // While preparing, only the current ore is shown and the rob-state text is cleared.
            if (acState == AllianceWarActivityData.AllianceWarState.Preparing)
            {
                LabelSpeed.text = string.Format("{0}{1}[-]", colorStr, AllianceWarOreModel.GetBuildingCurrentOre(data).ToString());
				LabelRobState.text = string.Empty;
            }
            else
            {
				// Above the recommended amount the hint uses the attack text, below it the defence
				// text, and at equality it is empty.
				LabelRobState.text = equal ? string.Empty
					: string.Format("{0}{1}[-]", colorStr, isMore ? Utils.XLAT("event_kingdom_conquest_attack_description") : Utils.XLAT("event_kingdom_conquest_defence_description"));
                // Empty and SelfFight buildings show the current ore with its loss rate; all other
                // states show only the current ore.
                if (state == AllianceWarOreModel.State.Empty || state == AllianceWarOreModel.State.SelfFight)
                {
                    LabelSpeed.text = GetLostSpeedStr(colorStr);
                }
                else
                {
                    LabelSpeed.text = string.Format("{0}{1}[-]", colorStr, AllianceWarOreModel.GetBuildingCurrentOre(data).ToString());
                }
            }
			LabelCoord.text = AllianceWarOreModel.GetBuildingLocation(data).ToString();
			GreyUtility.Normal(TexBuilding.gameObject);
			// The callback is kept only when there is data; otherwise it is cleared, so coordinate
			// clicks do nothing.
			CallbackCoordClick = callback;
        } else {
			GreyUtility.Grey(TexBuilding.gameObject);
			CallbackCoordClick = null;
		}
        // Listeners are reassigned on every SetData call, so a reused row does not stack handlers;
        // Dispose clears them.
        UIEventListener.Get(LabelCoord.gameObject).onClick = OnCoordClick;
        UIEventListener.Get(ButtonInfo.gameObject).onClick = OnInfoClick;
    }

    public void Dispose()
    {
        UIEventListener.Get(LabelCoord.gameObject).onClick = null;
        UIEventListener.Get(ButtonInfo.gameObject).onClick = null;
        CallbackCoordClick = null;
        data = null;
    }

    void OnCoordClick(GameObject go)
    {
        Coordinate location = AllianceWarOreModel.GetBuildingLocation(data);
        if (CallbackCoordClick != null)
        {
            CallbackCoordClick(location);
        }
    }

    void OnInfoClick(GameObject go)
    {
        // Wraps the row's data in a TileData for the detail popup.
        TileData tileData = new TileData(data);
		UIManager.inst.OpenPopup("AllianceWar/AllianceWarOreDetailPopup", new AllianceWarOreDetailPopup.Parameter() { tileData = tileData });
    }

    private string GetStateStr()
    {
        return AllianceWarOreModel.GetBuildingStatus(data);
    }

    /// <summary>
    /// For example, colour red, current ore 800, loss 5 and a configured frequency of "10" give
    /// "800" on one line and "(-5/10" plus the seconds text on the next.
    /// </summary>
    string GetLostSpeedStr(string colorStr)
    {
        long currentOre = AllianceWarOreModel.GetBuildingCurrentOre(data);
        long lostSpeed = AllianceWarOreModel.GetBuildingOreLostSpeed(data);
        string robbingFrequencyStr= ConfigManager.inst.DB_GameConfig.GetStringValue("alliance_warfare_ore_robbing_frequency", string.Empty);
        return string.Format("{0}{1}[-]\n(-{2}/{3}{4})", colorStr, currentOre.ToString(), lostSpeed.ToString(), robbingFrequencyStr, Utils.XLAT("id_sec"));
    }
}
