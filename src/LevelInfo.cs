// One row of the player level table: the line it unlocks and the gold to earn, exp * 1000^expUnit.
public class LevelInfo {
	public int level;
	public int unlockBeltID;
	public int exp;
	public int expUnit;

	public BigInteger getExp() {
		return (BigInteger)exp * new BigInteger(10).pow(expUnit * 3);
	}
}
