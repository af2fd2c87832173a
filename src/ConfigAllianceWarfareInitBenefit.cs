using System.Collections;

/// <summary>
/// The alliance war's base mine benefits: columns benefit_id_N and benefit_value_N (N from 1);
/// the row of the lowest internal id is the one in use.
/// </summary>
public class ConfigAllianceWarfareInitBenefit
{
	private AllianceWarfareInitBenefit initBenefit;

	public void BuildDB(object res)
	{
		Hashtable _res = (res as Hashtable);
		if (_res == null) {
			D.error ("The Config({0}) load error ; res is not a hashtable or not exsit", this.GetType ());
			return;
		}

		ArrayList headers = _res ["headers"] as ArrayList;
		if (headers == null) {
			D.error ("The Config({0}) load error ; headers is not a hashtable or not exsit", this.GetType ());
			return;
		}

		_res.Remove ("headers");

		foreach (object key in _res.Keys) {
			AllianceWarfareInitBenefit data = new AllianceWarfareInitBenefit ();
			if (!int.TryParse (key.ToString (), out data.internalId))
				continue;

			ArrayList _attrData = _res [key] as ArrayList;
			if (_attrData == null)
				continue;

			for (int i = 1; ConfigManager.GetIndex (headers, "benefit_id_" + i) >= 0; i++) {
				int columnbenefit_id = ConfigManager.GetIndex (headers, "benefit_id_" + i);
				int columnbenefit_value = ConfigManager.GetIndex (headers, "benefit_value_" + i);
				if (ConfigManager.GetString (_attrData, columnbenefit_id) != "")
					data.benefits.Add (ConfigManager.GetInt (_attrData, columnbenefit_id), ConfigManager.GetDouble (_attrData, columnbenefit_value));
			}

			ConfigManager.inst.AddData (data.internalId, data);
			if (initBenefit == null || data.internalId < initBenefit.internalId)
				initBenefit = data;
		}
	}

	// The base benefits; null before the table is loaded
	public AllianceWarfareInitBenefit GetInitBenefit(){
		return initBenefit;
	}
}
