/*
 * Starts a new game, runs it and quits, checks that a save file was written, then continues that
 * save and checks the stored login count and line state.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewGameSavesOnQuitAndTheNextStartContinuesIt()
	{
		TestWorld.Start();
		StandIn.Run(3);
		StandIn.Quit();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AAAA")));

		SceneBuilder scene = TestWorld.Start(newSave: false);
		Archive saved = scene.archiveMgr.curArchive;
		Assert.Equal(1, saved.loginNum);
		Assert.Equal(2, saved.engineDic[1].state);
		Assert.Equal(2, scene.gameMgr.loginNum);
		StandIn.Run(1);
		Assert.Equal(0, StandIn.ErrorCount);
	}
}
