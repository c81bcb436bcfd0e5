// Shop tabs a ShopItem belongs to.
public enum ShopItemType {
	Bonus,
	Diamond,
	Boost
}
