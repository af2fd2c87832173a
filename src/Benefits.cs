using System.Collections.Generic;

/// <summary>
/// Benefit values by benefit id; the ids are resolved in ConfigManager's DB_Properties.
/// </summary>
public class Benefits
{
	public class BenefitValuePair
	{
		public PropertyDefinition propertyDefinition;
		public double value;
	}

	private Dictionary<long, double> values = new Dictionary<long, double> ();

	public void Add(long benefitId, double value){
		values [benefitId] = value;
	}

	// The benefits with a known property, in property priority order; a zero value only when
	// includeZero
	public List<Benefits.BenefitValuePair> GetBenefitsPairs(bool includeZero){
		List<BenefitValuePair> pairs = new List<BenefitValuePair> ();
		foreach (KeyValuePair<long, double> entry in values) {
			PropertyDefinition property = ConfigManager.inst.DB_Properties [entry.Key];
			if (property != null && (includeZero || entry.Value != 0))
				pairs.Add (new BenefitValuePair { propertyDefinition = property, value = entry.Value });
		}
		pairs.Sort ((a, b) => a.propertyDefinition.Priority.CompareTo (b.propertyDefinition.Priority));
		return pairs;
	}
}
