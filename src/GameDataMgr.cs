// Reads the game's tables from Resources/Config: the level table, the number suffixes and the texts.
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;

public class GameDataMgr {
	private static GameDataMgr inst;

	public LevelData levelData = new LevelData();
	public UnitData unitData = new UnitData();
	private JsonObject languageDic;

	/// <summary>
	/// Creates the single instance and reads every table on the first call only, so later callers
	/// share the same loaded data.
	/// </summary>
	public static GameDataMgr getInst() {
		if (inst == null) {
			inst = new GameDataMgr();
			inst.load();
		}
		return inst;
	}

	void load() {
		// levelData: a header line, then "level,unlockBeltID,exp,expUnit" per level.
		string[] lines = Resources.Load<TextAsset>("Config/levelData").text.Split('\n');
		// Starting at 1 skips the header row, and Trim drops a trailing '\r' or blank line. Each
		// remaining row needs four integer columns or int.Parse throws.
		for (int i = 1; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if (line == string.Empty) {
				continue;
			}
			string[] cols = line.Split(',');
			LevelInfo info = new LevelInfo();
			info.level = int.Parse(cols[0]);
			info.unlockBeltID = int.Parse(cols[1]);
			info.exp = int.Parse(cols[2]);
			info.expUnit = int.Parse(cols[3]);
			// Rows are appended in file order; LevelData.getConfigByLv reads index lv - 1, so the
			// file must list levels from 1 upward.
			levelData.allData.Add(info);
		}
		JsonArray units = SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>("Config/unitData").text) as JsonArray;
		unitData.unitAllData = units.ConvertAll(unit => (string)unit);
		languageDic = SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>("Config/languageData").text) as JsonObject;
	}

	public string getLanguageTxt(int id) {
		// The text id is looked up by its decimal string, e.g. id 12 reads key "12".
		return languageDic.GetString(id.ToString());
	}

	public void setLanguageTxt(Text text, int id) {
		text.text = getLanguageTxt(id);
	}
}
