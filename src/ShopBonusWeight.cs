// One reward kind of the shop gift box with its draw weights for the three boxes.
public class ShopBonusWeight {
	public string Type = string.Empty;
	public int Weight1;
	public int Weight2;
	public int Weight3;
	public float AcquireCount;
}
