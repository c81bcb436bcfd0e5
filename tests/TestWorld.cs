// Test helper: a fresh stand-in world with its own save folder, then the example's scene.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class TestWorld
{
	/// <summary>Starts the game as the example does; newSave gives it an empty save folder, else it continues the last one.</summary>
	public static SceneBuilder Start(bool newSave = true, bool isTest = false, bool clearSave = false)
	{
		SceneBuilder.ResetWorld();
		StandIn.ResourcesFolder = Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "src", "Resources");
		if (newSave)
		{
			StandIn.DataPath = Path.Combine(Path.GetTempPath(), "icecream-tests", Guid.NewGuid().ToString("N"));
		}
		UnityEngine.Random.InitState(1);
		return SceneBuilder.Build(isTest, clearSave);
	}

	static string SourceFile([CallerFilePath] string path = "")
	{
		return path;
	}
}
