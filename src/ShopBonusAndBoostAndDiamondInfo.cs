// One row of the shop table (Config/ShopInfoJson): what an item costs and what it gives.
public class ShopBonusAndBoostAndDiamondInfo {
	public string CostType = string.Empty;
	public float Cost;
	public string AcquireType = string.Empty;
	public float AcquireDiamondCount;
	public float AcquireSkipSpanTime;
	public float AcqureProfitNum;
	public string Icon1 = string.Empty;
	public string Icon2 = string.Empty;
	public string CostIcon = string.Empty;
	public int TimeCD;
}
