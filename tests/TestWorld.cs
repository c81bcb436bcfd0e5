// Test helper: a fresh stand-in world with its own save folder, then the example's scene.
using System;
using System.IO;
using UnityEngine;

public static class TestWorld
{
	/// <summary>Starts the game as the example does; newSave gives it an empty save folder, else it continues the last one.</summary>
	public static SceneBuilder Start(bool newSave = true, bool isTest = false, bool clearSave = false)
	{
		SceneBuilder.ResetWorld();
		if (newSave)
		{
			StandIn.DataPath = Path.Combine(Path.GetTempPath(), "icecream-tests", Guid.NewGuid().ToString("N"));
		}
		UnityEngine.Random.InitState(1);
		return SceneBuilder.Build(isTest, clearSave);
	}
}
