// The player level table, one LevelInfo per level in order.
using System.Collections.Generic;

public class LevelData {
	public List<LevelInfo> allData = new List<LevelInfo>();

	// Levels past the end of the table read the last row.
	public LevelInfo getConfigByLv(int lv) {
		if (lv > allData.Count) {
			return allData[allData.Count - 1];
		}
		return allData[lv - 1];
	}

	public LevelInfo getConfigByBeltId(int beltId) {
		foreach (LevelInfo info in allData) {
			if (info.unlockBeltID == beltId) {
				return info;
			}
		}
		return null;
	}
}
