// What the last opened shop gift box gave: three pest draws, days of earnings and profit bonus.
public class ShopGiftAwardInfo {
	public int[] pestObj;
	public int[] awardPestCount;
	public float awardMoneyCount;
	public float awardProfitCount;
}
