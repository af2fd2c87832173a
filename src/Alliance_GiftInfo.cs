/// <summary>
/// One row of alliance gift config for a gift level: for each of five gift kinds, wood to platinum,
/// the raw string value, count and chance that ConfigAlliance_Gift reads.
/// </summary>
public class Alliance_GiftInfo
{
	public int internalId;
	public int Gift_Level;
	public string GIFT_WOOD;
	public string GIFT_WOOD_Count;
	public string GIFT_WOOD_Chance;
	public string GIFT_BRONZE;
	public string GIFT_BRONZE_Count;
	public string GIFT_BRONZE_Chance;
	public string GIFT_SILVER;
	public string GIFT_SILVER_Count;
	public string GIFT_SILVER_Chance;
	public string GIFT_GOLD;
	public string GIFT_GOLD_Count;
	public string GIFT_GOLD_Chance;
	public string GIFT_PLATINUM;
	public string GIFT_PLATINUM_Count;
	public string GIFT_PLATINUM_Chance;
}
