// Which stretch of the belt an item is on.
public enum beltPosType {
	beltOne,
	beltTwo,
	beltThree
}
