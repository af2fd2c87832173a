/*
 * Displays one alliance row in an ore ranking list, showing its name with kingdom, symbol, ore
 * amount and score. A click is forwarded through CallbackClick. The static selectedItem is shared
 * by every row, so Select turns off the previous row's highlight and at most one row stays
 * highlighted.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Utilities;
using Kingdom;

public class AllianceWarOreAllianceItem : MonoBehaviour
{
    public UILabel LabelName;
    public AllianceSymbol Symbol;
    public UILabel LabelOre;
    public UILabel LabelScore;
    public GameObject GoSelected;

    public Action<AllianceWarOreAllianceItem> CallbackClick;
    /// <summary>
    /// Shared across all instances, so Dispose on any row clears the selection for the whole list.
    /// </summary>
    static AllianceWarOreAllianceItem selectedItem;
    public AllianceWarRankItemData Data;

    public void SetData(AllianceWarRankItemData data)
    {
        Data = data;
        // Puts the alliance name first and the kingdom second; for example, name "Wolves" in
        // kingdom 12 gives "Wolves #12".
        LabelName.text = string.Format("{1} #{0}", data.Kingdom, data.AllianceName);
        Symbol.SetSymbols(data.AllianceSymbole);
        double scorePerOre = AllianceWarPayload.Instance.ScorePerOre;
        long ScoreReportInterval = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_score_settlement_frequency", 0L);
        AllianceWarActivityData.AllianceWarState state = ActivityManager.Intance.allianceWar.GetAllianceWarState();
        string ScoreStr = string.Empty;
        if (state != AllianceWarActivityData.AllianceWarState.Preparing)
        {
            // Shows the current score plus the gain per settlement interval, ore times ScorePerOre
            // truncated to long. For example, score 1000, ore 30, rate 1.5 and interval 60 give
            // "1000(+45/60" followed by the localized seconds text and ")". During Preparing the
            // score is shown as "0".
            ScoreStr = string.Format("{0}(+{1}/{2}{3})", data.Score, (long)(data.Ore * scorePerOre), ScoreReportInterval, Utils.XLAT("id_sec"));
        }
        else
        {
            ScoreStr = "0";
        }
        LabelScore.text = ScoreStr;
        LabelOre.text = data.Ore.ToString();
    }

    public void Dispose()
    {
        selectedItem = null;
    }

    public void Select()
    {
        // Only another row's highlight is switched off; reselecting the same row keeps it on.
        if (selectedItem != null && selectedItem != this)
        {
            Utils.SetActive(selectedItem.GoSelected, false);
        }
        Utils.SetActive(GoSelected, true);
        selectedItem = this;
    }

    public void OnItemClick()
    {
        if (CallbackClick != null)
        {
            CallbackClick(this);
        }
    }
}
