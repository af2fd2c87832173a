/*
 * Wraps one object as an A/B condition and returns it cast to a string.
 */
using UnityEngine;

public class StringABCondtion : IABCondition
{
	private object data;
	public StringABCondtion(object source)
	{
		this.data = source;
	}
	public void Parse(object source)
	{
		this.data = source;
	}
	public string ConditionValue()
	{
		return (string)data;
	}
}
