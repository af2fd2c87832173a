/*
 * Popup that shows ore details for one alliance building tile: the recommended and current
 * amounts, any overload, the plundered rate, and defender and attacker benefit lists. OnShow reads
 * the config coefficients and base benefits, creates the item pools and subscribes to the
 * one-second tick, and OnHide unsubscribes. Each tick reruns UpdateUI, which rebuilds both benefit
 * lists. Each list scales the base benefits by a piecewise-linear function of current over
 * recommended ore, clamped to 0–2.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class AllianceWarOreDetailPopup : UI.Popup
{
	/// <summary>
	/// Carries the tile whose ore figures are displayed; with a null tile nothing is refreshed.
	/// </summary>
	public class Parameter : PopupParameter
	{
		public TileData tileData;
	}

	[SerializeField]
	private UILabel _labelRecommandCount;
	[SerializeField]
	private UILabel _labelCurrentCount;
	[SerializeField]
	private UILabel _labelLostSpeed;
	[SerializeField]
	private UILabel _labelCountTip;
	[SerializeField]
	private UIGrid _tableDefenderBenefit;
	[SerializeField]
	private UIGrid _tableAttackerBenefit;

	[SerializeField]
	private AllianceWarBenefitItem _defenderBenefitItem;
	[SerializeField]
	private AllianceWarBenefitItem _attackerBenefitItem;

	private GameObjectPool _defenderBenefitItemPool;
	private GameObjectPool _attackerBenefitItemPool;
	private Parameter _parameter;

	private double _robbingRate;
	private double _miniRate;
	private long _robbingFrequency;
	private string _robbingFrequencyStr;
	private double _attackerK1;
	private double _attackerB1;
	private double _attackerK2;
	private double _attackerB2;
	private double _defenderK1;
	private double _defenderB1;
	private double _defenderK2;
	private double _defenderB2;

	private List<Benefits.BenefitValuePair> _allBenefits = new List<Benefits.BenefitValuePair>();
	private Dictionary<string, string> _stringParameter = new Dictionary<string, string>();
	private List<AllianceWarBenefitItem> _allDefenderBenefit = new List<AllianceWarBenefitItem>();
	private List<AllianceWarBenefitItem> _allAttackeBenefit = new List<AllianceWarBenefitItem>();

	/// <summary>
	/// Forces every child panel to sorting order 10.
	/// </summary>
	protected void UpdateSortingOrder()
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>();
		foreach (var panel in panels)
		{
			panel.sortingOrder = 10;
		}
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		UpdateSortingOrder();
		_parameter = orgParam as Parameter;

		// The serialized items are templates for the pools and stay hidden themselves.
		_defenderBenefitItem.gameObject.SetActive(false);
		_attackerBenefitItem.gameObject.SetActive(false);

		AllianceWarfareInitBenefit data = ConfigManager.inst.DB_AllianceWarfareInitBenefit.GetInitBenefit();
		// These base benefit values are multiplied by the defender or attacker rate on each
		// refresh.
		_allBenefits = data.benefits.GetBenefitsPairs(false);

		_robbingRate = AllianceWarPayload.Instance.OreRobbingRate;
		_miniRate = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_rate_min", 0);
		_robbingFrequency = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_ore_robbing_frequency", 0);
		// For example, a frequency of 10 gives "10S".
		_robbingFrequencyStr = string.Format("{0}S", _robbingFrequency);

		_attackerK1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_k1", 0);
		_attackerB1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_b1", 0);
		_attackerK2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_k2", 0);
		_attackerB2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_b2", 0);

		_defenderK1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_k1", 0);
		_defenderB1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_b1", 0);
		_defenderK2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_k2", 0);
		_defenderB2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_b2", 0);

		Oscillator.Instance.secondEvent += OnSecondTick;
		// The pools are created anew on each show from the hidden templates, parented to their
		// grids.
		_defenderBenefitItemPool = new GameObjectPool();
		_defenderBenefitItemPool.Initialize(_defenderBenefitItem.gameObject, _tableDefenderBenefit.gameObject);

		_attackerBenefitItemPool = new GameObjectPool();
		_attackerBenefitItemPool.Initialize(_attackerBenefitItem.gameObject, _tableAttackerBenefit.gameObject);

		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		Oscillator.Instance.secondEvent -= OnSecondTick;
	}

	public void OnButtonCloseClicked() {
		UI.UIManager.inst.ClosePopup(ID, null);
	}

	public void OnSecondTick(int delta)
	{
		UpdateUI();
	}

	public void UpdateUI()
	{
		// Without tile data, the labels and benefit lists keep their previous contents.
		if (_parameter.tileData == null)
		{
			return;
		}
		long currentOre = AllianceBuildUtils.GetAllianceBuildingLeftOreAmount(_parameter.tileData);
		long recommandOre = AllianceBuildUtils.GetAllianceBuildingRecommandOreAmount(_parameter.tileData);
		long lostSpeed = AllianceBuildUtils.GetAllianceBuildingOreLostSpeed(_parameter.tileData);
		// At or below the configured minimum ratio, the plundered rate is shown as 0. For example,
		// 200 current over 1000 recommended is 0.2, which with a minimum of 0.3 gives 0.
		if((double)currentOre / recommandOre <= _miniRate) {
			lostSpeed = 0;
		}
		long extraAmount = currentOre - recommandOre;

		_stringParameter.Clear();
		_stringParameter.Add("0", recommandOre.ToString());
		_labelRecommandCount.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_war_recommended_amount_status", _stringParameter, true);

		string currentStr = "";
		_stringParameter.Clear();
		_stringParameter.Add("0", currentOre.ToString());
		currentStr = I2.Loc.ScriptLocalization.GetWithPara("alliance_war_current_amount_status", _stringParameter, true);
		// Only a surplus over the recommended amount gets the red overload note.
		if (extraAmount > 0) {
			_stringParameter.Clear();
			_stringParameter.Add("0", extraAmount.ToString());
			currentStr += string.Format("([FF0000]{0}[-])", I2.Loc.ScriptLocalization.GetWithPara("alliance_wr_overload_name", _stringParameter, true));
		}
		_labelCurrentCount.text = currentStr;

		_stringParameter.Clear();
		_stringParameter.Add("0", lostSpeed.ToString());
		_stringParameter.Add("1", _robbingFrequencyStr);
		_labelLostSpeed.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_war_plundered_rate_status", _stringParameter, true);

		UpdateDefenderBenefit(currentOre, recommandOre);
		UpdateAttackerBenefit(currentOre, recommandOre);

		// No hint at equality; a red attack hint when above recommended, a green defend hint when
		// below.
		if(currentOre == recommandOre) {
			_labelCountTip.text = string.Empty;
		} else {
			_labelCountTip.text = currentOre > recommandOre ? ColorConstant.FormatWithColor(Utils.XLAT("alliance_warfare_mines_attack_hint"), ColorConstant.Red)
				: ColorConstant.FormatWithColor(Utils.XLAT("alliance_warfare_mines_defend_hint"), ColorConstant.Green);
		}
	}

	/// <summary>
	/// Returns the previous items to the pool, then builds one item per base benefit. The ratio
	/// current/recommended uses k1 and b1 up to 1 and k2 and b2 above 1, clamped to 0–2. For
	/// example, 1500/1000 = 1.5 with k2 = -1 and b2 = 2.5 gives a rate of 1.0, so every benefit is
	/// shown at its base value.
	/// </summary>
	public void UpdateDefenderBenefit(long currentCount, long recommandCount)
	{
		for (int i = 0; i < _allDefenderBenefit.Count; i++)
		{
			_allDefenderBenefit[i].gameObject.SetActive(false);
			_defenderBenefitItemPool.Release(_allDefenderBenefit[i].gameObject);
		}
		_allDefenderBenefit.Clear();

		double benefitRate = (double)currentCount / recommandCount;
		if (benefitRate <= 1)
		{
			benefitRate = benefitRate * _defenderK1 + _defenderB1;
		}
		else
		{
			benefitRate = benefitRate * _defenderK2 + _defenderB2;
		}
		benefitRate = Clamp(benefitRate, 0, 2);

		foreach (var benefit in _allBenefits)
		{
			GameObject defenderItem = _defenderBenefitItemPool.AddChild(_tableDefenderBenefit.gameObject);
			defenderItem.SetActive(true);
			AllianceWarBenefitItem defenderController = defenderItem.GetComponent<AllianceWarBenefitItem>();
			defenderController.SetData(benefit.propertyDefinition, benefit.value * benefitRate);
			_allDefenderBenefit.Add(defenderController);
		}
		// Re-lays out the grid after its children change.
		_tableDefenderBenefit.Reposition();
	}

	/// <summary>
	/// Same steps as UpdateDefenderBenefit but with the attacker coefficients, so one ore ratio can
	/// give different defender and attacker multipliers.
	/// </summary>
	public void UpdateAttackerBenefit(long currentCount, long recommandCount)
	{
		for (int i = 0; i < _allAttackeBenefit.Count; i++)
		{
			_allAttackeBenefit[i].gameObject.SetActive(false);
			_attackerBenefitItemPool.Release(_allAttackeBenefit[i].gameObject);
		}
		_allAttackeBenefit.Clear();

		double benefitRate = (double)currentCount / recommandCount;
		if (benefitRate <= 1)
		{
			benefitRate = benefitRate * _attackerK1 + _attackerB1;
		}
		else
		{
			benefitRate = benefitRate * _attackerK2 + _attackerB2;
		}
		benefitRate = Clamp(benefitRate, 0, 2);

		foreach (var benefit in _allBenefits)
		{
			GameObject attackerItem = _attackerBenefitItemPool.AddChild(_tableAttackerBenefit.gameObject);
			attackerItem.SetActive(true);
			AllianceWarBenefitItem attackerController = attackerItem.GetComponent<AllianceWarBenefitItem>();
			attackerController.SetData(benefit.propertyDefinition, benefit.value  * benefitRate);
			_allAttackeBenefit.Add(attackerController);
		}
		_tableAttackerBenefit.Reposition();
	}

	/// <summary>
	/// Applies the lower bound first, then the upper, so with min not above max the result lies in
	/// [min, max].
	/// </summary>
	public double Clamp(double value, double min, double max)
	{
		value = value < min ? min : value;
		value = value > max ? max : value;
		return value;
	}
}
