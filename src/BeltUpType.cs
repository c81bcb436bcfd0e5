// What a line upgrade refreshes: sell price, belt speed or productivity.
public enum BeltUpType {
	earn,
	beltSpeed,
	productivity
}
