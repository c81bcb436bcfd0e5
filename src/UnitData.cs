// Number suffixes by thousands: unitAllData[i] stands for 1000^i.
using System.Collections.Generic;

public class UnitData {
	public List<string> unitAllData = new List<string>();
}
