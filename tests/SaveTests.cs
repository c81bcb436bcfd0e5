/*
 * Tests the save-and-restore cycle. A game is started through TestWorld, played briefly, then quit
 * or paused, which writes the archive at ArchivePath. The ComeBackAfter helper reads that archive
 * with BinarySaver, moves its lastOffLineTime back, optionally edits it, and rebuilds the scene
 * from it. The offline tip's buttons are then pressed, and the gold each pays is checked against
 * the amount parsed from the tip's text. ComeBackAfter only works after an earlier quit or pause
 * has written the file.
 */
using System;
using System.IO;
using System.Reflection;
using SimpleADS;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// One archive path for every test, so each save overwrites the last one and each load reads
	/// it.
	/// </summary>
	static string ArchivePath { get { return Path.Combine(Application.persistentDataPath, "AAAA"); } }

	// A new game played a second and quit (which saves it).
	static SceneBuilder NewGameSaved()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		StandIn.Quit();
		return scene;
	}

	// The saved game, edited as if the player left `away` ago, is started again (with a store
	// subscription receipt when subscribed).
	static SceneBuilder ComeBackAfter(TimeSpan away, bool subscribed = false, Action<Archive> edit = null)
	{
		BinarySaver saver = new BinarySaver();
		Archive archive = saver.DeserializeObject(ArchivePath);
		// Dating the stamp `away` before now makes the rebuilt game see that long offline; for two
		// hours that is 2 × 3600 × 10,000,000 = 72,000,000,000 ticks.
		archive.lastOffLineTime = DateTime.Now.Ticks - away.Ticks;
		// The edit runs before the write so that its changes reach the archive the new scene
		// loads.
		if (edit != null)
			edit(archive);
		saver.SerializeObject(archive, ArchivePath);
		SceneBuilder.ResetWorld();
		StoreStandIn.SubscriptionReceipt = subscribed;
		// A fixed seed makes any random amounts rolled during start the same on every run.
		UnityEngine.Random.InitState(1);
		return SceneBuilder.Build();
	}

	static Transform Tip(SceneBuilder scene, string child)
	{
		return scene.gameUIMgr.tipUI.transform.Find("tip/" + child);
	}

	static void Click(SceneBuilder scene, string button)
	{
		Tip(scene, button).GetComponent<Button>().onClick.Invoke();
	}

	// The offline gold the tip shows in full digits ("$19,800").
	static BigInteger Shown(SceneBuilder scene)
	{
		string text = Tip(scene, "earnTxt").GetComponent<Text>().text;
		// "$19,800" becomes "19800" and then 19800 in base 10. This only parses if the text has no
		// other symbols, such as a unit suffix.
		return new BigInteger(text.Replace("$", "").Replace(",", ""), 10);
	}

	static bool Logged(string name)
	{
		return Analytics.Events.Exists(e => e.Key == name);
	}

	[Fact]
	public void SaveOnPauseThenContinueKeepsGoldLevelLinesAndDiamonds()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		// Thirty digits is past the range of a long, so comparing the strings checks that the full
		// BigInteger value survives the save.
		scene.gameMgr.gold = new BigInteger("123456789012345678901234567890", 10);
		scene.gameMgr.level = 3;
		scene.gameMgr.getEngineInfo(1).lv = 17;
		scene.gameMgr.getEngineInfo(1).rebirthLv = 2;
		Config.CurrentDiamond = 42;
		// Here the pause, not a quit, writes the save.
		StandIn.Pause(true);

		scene = TestWorld.Start(newSave: false);
		Assert.Equal("123456789012345678901234567890", scene.gameMgr.gold.ToString());
		Assert.Equal(3, scene.gameMgr.level);
		Assert.Equal(17, scene.gameMgr.getEngineInfo(1).lv);
		Assert.Equal(2, scene.gameMgr.getEngineInfo(1).rebirthLv);
		Assert.Equal(42, Config.CurrentDiamond);
		// The restart is counted as a second login.
		Assert.Equal(2, scene.gameMgr.loginNum);
		StandIn.Run(1);
		// No offline time was moved back, so only seconds have passed and no tip opens.
		Assert.False(scene.gameUIMgr.tipUI.gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void TwoHoursAwayOpensTheOfflineTipAndCollectPaysTheShownGold()
	{
		NewGameSaved();
		SceneBuilder scene = ComeBackAfter(TimeSpan.FromHours(2));
		// One frame lets the tip open before its text is read.
		StandIn.Step();
		Assert.True(scene.gameUIMgr.tipUI.gameObject.activeSelf);
		Assert.True(Logged("OffLine_NotVIP_Appear"));
		BigInteger shown = Shown(scene);
		Assert.True(shown > 0);

		BigInteger before = scene.gameMgr.gold;
		Click(scene, "sureButton");
		Assert.Equal(shown, scene.gameMgr.gold - before);
		Assert.True(Logged("OffLine_NotVIP_1Click_Ads"));   // paid after the interstitial
		StandIn.Run(0.5f);
		Assert.False(scene.gameUIMgr.tipUI.gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void DoubleButtonPaysTwiceThroughARewardedAdOrTheLoadingPanel()
	{
		NewGameSaved();
		SceneBuilder scene = ComeBackAfter(TimeSpan.FromHours(2));
		StandIn.Step();
		BigInteger before = scene.gameMgr.gold;
		Click(scene, "sureButton2");
		Assert.Equal(Shown(scene) * 2, scene.gameMgr.gold - before);
		StandIn.Run(0.5f);
		// Quitting saves the doubled gold, so the second return reads the updated archive.
		StandIn.Quit();

		scene = ComeBackAfter(TimeSpan.FromHours(2));
		StandIn.Step();
		AdService.Available = false;
		before = scene.gameMgr.gold;
		Click(scene, "sureButton2");
		Assert.True(scene.gameUIMgr.loadingAdsPanel.gameObject.activeSelf);
		Assert.Equal(before, scene.gameMgr.gold);
		// The loading panel waits for two seconds while no ad is ready and pays nothing.
		StandIn.Run(2);
		AdService.Available = true;
		// Once an ad is ready, the double payout lands within 1.1 seconds.
		StandIn.Run(1.1f);
		Assert.Equal(Shown(scene) * 2, scene.gameMgr.gold - before);
		Assert.False(scene.gameUIMgr.loadingAdsPanel.gameObject.activeSelf);
		Assert.False(scene.gameUIMgr.tipUI.gameObject.activeSelf);
	}

	[Fact]
	public void SubscriberVipButtonPaysThreeTimes()
	{
		NewGameSaved();
		SceneBuilder scene = ComeBackAfter(TimeSpan.FromHours(2), subscribed: true);
		StandIn.Step();
		// A subscription receipt swaps the plain collect button for the VIP one, which pays three
		// times the shown gold.
		Assert.True(Tip(scene, "sureButtonVIP").gameObject.activeSelf);
		Assert.False(Tip(scene, "sureButton").gameObject.activeSelf);
		BigInteger before = scene.gameMgr.gold;
		Click(scene, "sureButtonVIP");
		Assert.Equal(Shown(scene) * 3, scene.gameMgr.gold - before);
	}

	[Fact]
	public void OfflineTimeAddsTheAdsBuffAndIsCappedByTheMoneyLimit()
	{
		NewGameSaved();
		SceneBuilder scene = ComeBackAfter(TimeSpan.FromHours(2), edit: a =>
		{
			// The ads buff's times are added to the offline seconds. The other buff only shows
			// that non-ads buffs are dropped too.
			a.buffLst.Add(new EventBuffInfo { type = gameEventType.ads, times = 1000 });
			a.buffLst.Add(new EventBuffInfo { type = gameEventType.virusAccelerate, times = 50000 });
		});
		Assert.Equal(scene.gameMgr.offLineSecond + 1000, scene.gameMgr.offLineBuffSecond);
		Assert.Empty(scene.gameMgr.buffLst);   // the ads buff is used up, other buffs end
		StandIn.Run(0.5f);
		StandIn.Quit();

		scene = ComeBackAfter(TimeSpan.FromHours(30));
		StandIn.Step();
		// The plain collect button still pays when no ad is ready.
		AdService.Available = false;
		BigInteger before = scene.gameMgr.gold;
		Click(scene, "sureButton");
		// Thirty hours is over the limit, so the payout equals the gold for exactly the limit's
		// time.
		BigInteger capped = scene.gameMgr.getOffLineGold(scene.archiveMgr.MoneyOfflineLimiteTime);
		Assert.Equal(capped, Shown(scene));
		Assert.Equal(capped, scene.gameMgr.gold - before);
	}

	[Fact]
	public void InTheEuTheOfflineTipWaitsForConsent()
	{
		NewGameSaved();
		SceneBuilder scene = ComeBackAfter(TimeSpan.FromHours(2));
		// The flag is set before any frame runs, so the consent check sees it on the first frames.
		scene.platformHelper.euVersion = true;
		StandIn.Run(0.5f);
		SecretUI[] secret = scene.gameUIMgr.GetComponentsInChildren<SecretUI>();
		Assert.Single(secret);
		Assert.False(scene.gameUIMgr.tipUI.gameObject.activeSelf);

		secret[0].transform.Find("startUI/askbg/agreeBtn").GetComponent<Button>().onClick.Invoke();
		Assert.True(scene.gameUIMgr.tipUI.gameObject.activeSelf);
		Assert.True(scene.gameMgr.secretAgree);

		// The consent is saved: the next start shows the tip and no dialog.
		StandIn.Step();
		StandIn.Quit();
		scene = ComeBackAfter(TimeSpan.FromHours(2));
		scene.platformHelper.euVersion = true;
		StandIn.Run(0.5f);
		// Passing true includes inactive objects, so this proves no dialog exists at all, not just
		// that one is hidden.
		Assert.Empty(scene.gameUIMgr.GetComponentsInChildren<SecretUI>(true));
		Assert.True(scene.gameUIMgr.tipUI.gameObject.activeSelf);
	}

	[Fact]
	public void ReturningFromAPauseShowsTheOfflineTipUnlessAnAdIsPlaying()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		StandIn.Pause(true);
		// The pause wrote the archive, but the resume path below reads the in-memory stamp.
		Assert.True(File.Exists(ArchivePath));
		// The pause lasted two hours.
		typeof(GameMgr).GetField("lastOffLineTime", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(scene.gameMgr, DateTime.Now.Ticks - TimeSpan.FromHours(2).Ticks);
		// While an ad is playing, the resume does not open the tip.
		AdService.Playing = true;
		StandIn.Pause(false);
		Assert.False(scene.gameUIMgr.tipUI.gameObject.activeSelf);

		AdService.Playing = false;
		// A second resume with no ad playing opens the tip using the same two-hour stamp.
		StandIn.Pause(false);
		Assert.True(scene.gameUIMgr.tipUI.gameObject.activeSelf);
		Assert.True(Shown(scene) > 0);
	}

	[Fact]
	public void ASaveFileHoldingAnotherTypeOrCutShortIsRefusedAndTheGameStartsFresh()
	{
		foreach (bool cutShort in new[] { false, true })
		{
			// Each pass saves a fresh game first, which replaces whatever the previous pass broke.
			NewGameSaved();
			byte[] saved = File.ReadAllBytes(ArchivePath);
			if (cutShort)
				File.WriteAllBytes(ArchivePath, saved[..(saved.Length / 2)]);
			else
				new BinarySaver().SerializeObject(new EngineInfo { id = 1, lv = 50, state = 2 }, ArchivePath);
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured to find the load error. The finally block restores the
			// console even if Start throws.
			Console.SetOut(log);
			SceneBuilder scene;
			try { scene = TestWorld.Start(newSave: false); StandIn.Run(1); }
			finally { Console.SetOut(console); }
			Assert.Contains("error archive.", log.ToString());
			Assert.Equal(1, scene.gameMgr.loginNum);
			Assert.Equal(1, scene.gameMgr.getEngineInfo(1).lv);
			Assert.Equal(0, StandIn.ErrorCount);
		}
	}

	[Fact]
	public void ClearSaveStartsFreshAndIsTestStartsTheFixedArchive()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		scene.gameMgr.gold = 5000;
		scene.gameMgr.level = 3;
		StandIn.Quit();

		// clearSave ignores the saved level 3 and gold 5000.
		scene = TestWorld.Start(newSave: false, clearSave: true);
		Assert.Equal(1, scene.gameMgr.level);
		Assert.Equal(0, scene.gameMgr.gold);
		Assert.Equal(1, scene.gameMgr.loginNum);

		scene = TestWorld.Start(newSave: false, isTest: true);
		Assert.Equal(30, scene.gameMgr.level);
		Assert.Equal(40, scene.gameMgr.maxUnlockEngineID);
		Assert.Equal(100, scene.gameMgr.getEngineInfo(40).lv);
		StandIn.Run(1);
		Assert.Equal(0, StandIn.ErrorCount);
	}
}
