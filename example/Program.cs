// The start: builds the scene, runs the given simulated seconds (default 60) with a status line
// every 10 seconds, then quits through the stand-in, which saves the game.
// Usage: dotnet run --project example [seconds] [isTest] [clearSave]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0]) : 60;
		bool isTest = Array.IndexOf(args, "isTest") >= 0;
		bool clearSave = Array.IndexOf(args, "clearSave") >= 0;
		SceneBuilder.ResetWorld();
		Console.WriteLine("save folder: " + Application.persistentDataPath);
		SceneBuilder.Build(isTest, clearSave);
		for (float t = 10; t <= seconds; t += 10)
		{
			StandIn.Run(10);
			GameMgr g = GameMgr.getInst();
			Console.WriteLine("[" + t + "s] gold $" + g.getUnitOnePointString(g.gold) + "  level " + g.level
				+ "  lines " + g.maxUnlockEngineID + "  diamonds " + Config.CurrentDiamond);
		}
		StandIn.Quit();
		return StandIn.ErrorCount == 0 ? 0 : 1;
	}
}
