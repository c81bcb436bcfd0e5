// Issue 6: production lines make ice cream and earn gold.
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LinesTests
{
	readonly ITestOutputHelper output;
	public LinesTests(ITestOutputHelper o) { output = o; }

	static SceneBuilder Game(int lines, int lv)
	{
		SceneBuilder s = TestWorld.Start();
		for (int id = 2; id <= lines; id++)
		{
			s.gameMgr.createEngineInfo(id).state = 2;
		}
		for (int id = 1; id <= lines; id++)
		{
			s.gameMgr.getEngineInfo(id).lv = lv;
		}
		s.gameMgr.maxUnlockEngineID = lines;
		StandIn.Step();
		return s;
	}

	[Theory]
	[InlineData(2)]
	[InlineData(30)]
	[InlineData(80)]
	public void Explore(int lv)
	{
		SceneBuilder s = Game(3, lv);
		for (int t = 0; t < 6; t++)
		{
			StandIn.Run(10);
			string line = "t=" + (t + 1) * 10 + " gold " + s.gameMgr.gold;
			for (int id = 1; id <= 3; id++)
			{
				Engine e = BeltScroll.getInst().GetEngine(id);
				line += " | " + id + ": sold " + e.sellCount + " price " + e.sellPrice + " in " + e.beltIn.itemMachines.Count + " out " + e.beltOut.itemMachines.Count;
			}
			output.WriteLine(line);
			for (int id = 1; id <= 3; id++)
			{
				Engine e = BeltScroll.getInst().GetEngine(id);
				string ps = "  line " + id + " y0=" + e.transform.position.y + " pieces:";
				foreach (Mechanism m in e.beltOut.itemMachines) ps += " (" + m.transform.localPosition.x.ToString("F2") + "," + (m.transform.position.y - e.transform.position.y).ToString("F2") + ")";
				output.WriteLine(ps);
			}
		}
		output.WriteLine("errors " + StandIn.ErrorCount);
	}
}
