// Collectible pests (engineers): spawning on the lines, tapping to collect, the pest screen, offline fragments.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PestsTests
{
	/// <summary>A started game with lines 1 to 4 (or lastLine) unlocked (line 4 makes pest 0, line 6 pest 1).</summary>
	static SceneBuilder Game(int lastLine = 4)
	{
		SceneBuilder s = TestWorld.Start();
		for (int id = 2; id <= lastLine; id++)
			s.gameMgr.createEngineInfo(id).state = 2;
		StandIn.Step();
		return s;
	}

	static Engine Line(int id) { return BeltScroll.getInst().GetEngine(id); }

	static Button Btn(Transform t, string path) { return t.Find(path).GetComponent<Button>(); }

	static string Txt(Transform t, string path) { return t.Find(path).GetComponent<Text>().text; }

	static string Lang(int id) { return GameDataMgr.getInst().getLanguageTxt(id); }

	/// <summary>Items made where the material machine makes them, until the pest; items counts those before it,
	/// which the line's grinder takes at once.</summary>
	static PestItemLife SpawnPest(Engine line, out int items)
	{
		Vector3 pos = line.beltIn.materialMachine.transform.position + new Vector3(0, -0.25f, 0);
		Mechanism m;
		for (items = 0; !((m = line.createInItemToBeltIn(pos)) is PestItemLife); items++)
			line.beltIn.gearGrinder.removeItem(m);
		return (PestItemLife)m;
	}

	/// <summary>The player scrolls to the point and taps it.</summary>
	static void Tap(Vector3 world)
	{
		Camera cam = Camera.main;
		cam.transform.position = new Vector3(0, world.y, cam.transform.position.z);
		StandIn.Step();
		float unitsPerPixel = cam.orthographicSize * 2f / Screen.height;
		Vector3 screen = new Vector3(Screen.width * 0.5f + (world.x - cam.transform.position.x) / unitsPerPixel, Screen.height * 0.5f, 0);
		StandIn.SetMouse(screen, true);
		StandIn.Step();
		StandIn.SetMouse(screen, false);
		StandIn.Step();
	}

	[Fact]
	public void APestCarriedAlongByTheItemsIsCollectedByATapAndShowsTheReveal()
	{
		SceneBuilder s = Game();
		Engine line = Line(4);
		int items;
		PestItemLife pest = SpawnPest(line, out items);
		Assert.Equal(80, items);
		Assert.Equal("Pest", pest.tag);
		Assert.Equal(0, pest.id);
		Assert.Equal("quality_1", pest.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name);
		float born = pest.transform.position.x;
		StandIn.Run(3);

		// The next item landed behind it and pushes it along the belt; the tap hits the pest, not the item.
		Assert.Contains(pest, line.beltIn.itemMachines);
		Assert.True(pest.transform.position.x > born + 0.5f);
		Assert.Contains(line.beltIn.itemMachines, m => m != pest && Mathf.Abs(m.transform.position.x - pest.transform.position.x) < 0.4f);
		Tap(pest.transform.position);
		Assert.Equal(1, s.gameMgr.getPestInfo(0).Fragment);
		Assert.DoesNotContain(pest, line.beltIn.itemMachines);
		Assert.True(pest.transform.position.x > 9999);
		Transform show = s.gameUIMgr.pestUI.transform.Find("Show");
		Assert.True(show.gameObject.activeSelf);
		Assert.Equal("quality_1", show.Find("Icon").GetComponent<Image>().sprite.name);
		StandIn.Run(1.5f);
		Assert.True(show.gameObject.activeSelf);
		StandIn.Run(1.5f);
		Assert.False(show.gameObject.activeSelf);
		Assert.Equal(1, s.gameMgr.getPestInfo(0).Fragment);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void APestLeftAloneIsTakenAtTheLineEndAndPooledOnceWithNoFragment()
	{
		// The player scrolls lines 4 and 6 into view. The items carry line 4's pest into its single
		// grinder, which takes it, and line 6's pest past its grinder to the pest check, which closes it.
		SceneBuilder s = Game(6);
		Camera.main.transform.position = new Vector3(0, (Line(4).transform.position.y + Line(6).transform.position.y) / 2, Camera.main.transform.position.z);
		s.beltScroll.checkInCameraView(Camera.main.transform.position.y);
		int items;
		PestItemLife ground = SpawnPest(Line(4), out items), closed = SpawnPest(Line(6), out items);
		StandIn.Run(10);
		Assert.DoesNotContain(ground, Line(4).beltIn.itemMachines);
		Assert.True(ground.transform.position.x > 9999);
		Assert.True(closed.transform.localPosition.x > 2.5f);
		StandIn.Run(12);
		Assert.DoesNotContain(closed, Line(6).beltIn.itemMachines);
		Assert.True(closed.transform.position.x > 9999);
		Assert.Equal(0, s.gameMgr.getPestInfo(0).Fragment + s.gameMgr.getPestInfo(1).Fragment);

		// Each was pooled once, past its life time too: the next three pests are the two and a new one.
		PestItemLife a = SpawnPest(Line(4), out items), b = SpawnPest(Line(4), out items), c = SpawnPest(Line(4), out items);
		Assert.Equal(new[] { ground, closed }.OrderBy(p => p.GetInstanceID()), new[] { a, b }.OrderBy(p => p.GetInstanceID()));
		Assert.DoesNotContain(c, new[] { a, b });
		Assert.Equal(1f, a.transform.localScale.x);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void PestLevelUpSpendsItsFragmentsAndRaisesEveryUnlockedLinesPrice()
	{
		SceneBuilder s = Game();
		PestInfo info = s.gameMgr.getPestInfo(0);
		info.Fragment = 31;
		PestUI ui = s.gameUIMgr.pestUI;
		Transform first = ui.transform.Find("FirstPanel"), second = ui.transform.Find("secondPanel");
		Assert.True(ui.pestBtn.gameObject.activeSelf);
		ui.pestBtn.onClick.Invoke();
		Assert.True(first.gameObject.activeSelf);
		Assert.False(ui.transform.Find("ThirdPanel").gameObject.activeSelf);
		Assert.Equal("31/1", ui.items[0].Experience.text);
		Assert.True(ui.items[0].Icon.gameObject.activeSelf);
		Assert.True(ui.items[1].unlockIcon.gameObject.activeSelf);

		ui.items[0].GetComponent<Button>().onClick.Invoke();
		Assert.True(second.gameObject.activeSelf);
		Assert.Equal(Lang(89), Txt(second, "name"));
		Assert.Equal(Lang(101), Txt(second, "introduce"));
		Assert.Equal(Lang(113), Txt(second, "introducePlane"));
		Assert.Equal("lv0", Txt(second, "level"));
		BigInteger price4 = Line(4).sellPrice, price2 = Line(2).sellPrice;
		Btn(second, "levelUp").onClick.Invoke();
		Assert.Equal(1, info.level);
		Assert.Equal(30, info.Fragment);
		Assert.Equal("lv1", Txt(second, "level"));
		Assert.Equal("30/10", Txt(second, "experience"));
		Assert.Equal(Lang(59) + "+1%", Txt(second, "price"));
		Assert.True(Line(4).sellPrice == price4 * 101 / 100);
		Assert.True(Line(2).sellPrice == price2 * 101 / 100);

		// Closing returns to the grid with the new count; opened again, one click is still one level.
		Btn(second, "exit").onClick.Invoke();
		Assert.False(second.gameObject.activeSelf);
		Assert.Equal("30/10", ui.items[0].Experience.text);
		ui.items[0].GetComponent<Button>().onClick.Invoke();
		Btn(second, "levelUp").onClick.Invoke();
		Assert.Equal(2, info.level);
		Assert.Equal(20, info.Fragment);
		Assert.Equal(0.03f, info.earnings, 5);

		Btn(first, "exit").onClick.Invoke();
		Assert.False(first.gameObject.activeSelf);
		Assert.False(ui.transform.Find("TopPanel").gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void LockedTilesStayShutAndTooFewFragmentsOrTheTopLevelCannotLevelUp()
	{
		SceneBuilder s = Game();
		PestInfo info = s.gameMgr.getPestInfo(0), top = s.gameMgr.getPestInfo(2);
		info.level = 1;
		info.Fragment = 9;
		top.level = 10;
		top.Fragment = 500;
		PestUI ui = s.gameUIMgr.pestUI;
		Transform second = ui.transform.Find("secondPanel");
		ui.pestBtn.onClick.Invoke();

		// Neither a fragment nor a level: the tile is locked.
		ui.items[1].GetComponent<Button>().onClick.Invoke();
		Assert.False(second.gameObject.activeSelf);

		// 9 of 10: the button is off, and a click anyway does nothing.
		ui.items[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal("9/10", Txt(second, "experience"));
		Assert.False(Btn(second, "levelUp").interactable);
		Assert.Equal(Lang(2), Txt(second, "levelUp"));
		BigInteger price = Line(4).sellPrice;
		Btn(second, "levelUp").onClick.Invoke();
		Assert.Equal(1, info.level);
		Assert.Equal(9, info.Fragment);
		Assert.True(Line(4).sellPrice == price);

		// Level 10 is the top: the tile shows the max text and no fragments are spent.
		ui.items[2].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(Lang(4) + "/" + Lang(4), Txt(second, "experience"));
		Assert.False(Btn(second, "levelUp").interactable);
		Assert.Equal(Lang(4), Txt(second, "levelUp"));
		s.gameMgr.lvUp(2);
		Assert.Equal(10, top.level);
		Assert.Equal(500, top.Fragment);

		// A pest that can level up, opened next, offers the upgrade again.
		info.Fragment = 10;
		Btn(second, "exit").onClick.Invoke();
		ui.items[0].GetComponent<Button>().onClick.Invoke();
		Assert.True(Btn(second, "levelUp").interactable);
		Assert.Equal(Lang(2), Txt(second, "levelUp"));
		Assert.Equal(0, StandIn.ErrorCount);
	}

	/// <summary>The game, with pest 3 owned, saved and started again as if the player left hours ago.</summary>
	static SceneBuilder ComeBackAfter(SceneBuilder s, double hours)
	{
		StandIn.Quit();
		string path = Path.Combine(Application.persistentDataPath, "AAAA");
		BinarySaver saver = new BinarySaver();
		Archive archive = saver.DeserializeObject(path);
		archive.lastOffLineTime = DateTime.Now.Ticks - TimeSpan.FromHours(hours).Ticks;
		saver.SerializeObject(archive, path);
		s = TestWorld.Start(newSave: false);
		StandIn.Step();
		return s;
	}

	[Fact]
	public void OfflineFragmentsWaitInTheThirdPanelAndDoubleCollectAddsThemTwice()
	{
		SceneBuilder s = Game();
		s.gameMgr.getPestInfo(3).Fragment = 1;
		s = ComeBackAfter(s, 10);
		PestInfo info = s.gameMgr.getPestInfo(3);
		int waiting = info.tempFragment;
		// 10 hours: five two-hour spans, times 0.5 to 1.5, all to the one owned pest.
		Assert.InRange(waiting, 2, 7);
		Assert.Equal(1, info.Fragment);

		PestUI ui = s.gameUIMgr.pestUI;
		Transform third = ui.transform.Find("ThirdPanel");
		ui.pestBtn.onClick.Invoke();
		Assert.True(third.gameObject.activeSelf);
		PestOutLinePriceUI row = ui.outItem[0];
		Assert.True(row.gameObject.activeSelf);
		Assert.False(ui.outItem[1].gameObject.activeSelf);
		Assert.Equal("x" + waiting, row.count.text);
		Assert.Equal(Lang(92), row.pestName.text);
		Assert.Equal("quality_4", row.icon.sprite.name);

		Btn(third, "doubleCollectBtn").onClick.Invoke();
		Assert.Equal(1 + 2 * waiting, info.Fragment);
		Assert.Equal(0, info.tempFragment);
		Assert.False(third.gameObject.activeSelf);
		Assert.False(row.gameObject.activeSelf);
		Assert.Equal((1 + 2 * waiting) + "/1", ui.items[3].Experience.text);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void WithoutAReadyAdTheLoadingPanelDoublesAndSavingDropsUncollectedFragments()
	{
		SceneBuilder s = Game();
		s.gameMgr.getPestInfo(3).Fragment = 1;
		s = ComeBackAfter(s, 10);
		PestInfo info = s.gameMgr.getPestInfo(3);
		int waiting = info.tempFragment;
		PestUI ui = s.gameUIMgr.pestUI;
		Transform third = ui.transform.Find("ThirdPanel");
		ui.pestBtn.onClick.Invoke();

		SimpleADS.AdService.Available = false;
		Btn(third, "doubleCollectBtn").onClick.Invoke();
		Assert.True(s.gameUIMgr.loadingAdsPanel.gameObject.activeSelf);
		Assert.Equal(1, info.Fragment);
		SimpleADS.AdService.Available = true;
		StandIn.Run(1.5f);
		Assert.False(s.gameUIMgr.loadingAdsPanel.gameObject.activeSelf);
		Assert.Equal(1 + 2 * waiting, info.Fragment);
		Assert.False(third.gameObject.activeSelf);

		// Away again, the new fragments are left uncollected: the save drops them.
		s = ComeBackAfter(s, 10);
		Assert.True(s.gameMgr.getPestInfo(3).tempFragment > 0);
		s = ComeBackAfter(s, 0);
		Assert.Equal(0, s.gameMgr.getPestInfo(3).tempFragment);
		Assert.Equal(1 + 2 * waiting, s.gameMgr.getPestInfo(3).Fragment);
		s.gameUIMgr.pestUI.pestBtn.onClick.Invoke();
		Assert.False(s.gameUIMgr.pestUI.transform.Find("ThirdPanel").gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ShopPackFragmentsGoToAnUnlockedPestOrToPestZeroWhenNoneIs()
	{
		SceneBuilder s = Game();
		GameMgr g = s.gameMgr;
		g.awardTimes = 0;
		// A day: twelve two-hour spans, times 0.5 to 1.5; no pest owned, so pest 0 gets them.
		int n = g.SetOutLineFragment(86400);
		Assert.InRange(n, 6, 18);
		Assert.Equal(0, g.randomNum[0]);
		Assert.Equal(n, g.getPestInfo(0).Fragment);

		// With only pest 5 owned, it gets them; under two hours still gives one.
		g.getPestInfo(0).Fragment = 0;
		g.getPestInfo(5).level = 1;
		g.awardTimes = 1;
		Assert.Equal(1, g.SetOutLineFragment(3600));
		Assert.Equal(5, g.randomNum[1]);
		Assert.Equal(1, g.getPestInfo(5).Fragment);
		Assert.Equal(0, g.getPestInfo(0).Fragment);
	}
}
