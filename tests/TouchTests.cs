// Scrolling the factory by dragging and speeding the belts by swiping (ScrollMove, BeltScroll), DropCameraScroll.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class TouchTests
{
	// The screen is 720 x 1280 and the UI camera (which ScrollMove reads the finger through) shows 12.8 units:
	// 100 pixels are one world unit, and pixel row 640 is world y 0 at the camera's height.
	static void Finger(float x, float y, bool down = true)
	{
		StandIn.SetMouse(new Vector3(x, y, 0), down);
		StandIn.Step();
	}

	/// <summary>A started game with the given lines unlocked at lv (line 1 is unlocked by a new game).</summary>
	static SceneBuilder Game(int lines = 1, int lv = 1, bool subscriber = false)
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
		s.gameMgr.subscriptionState = subscriber;
		StoreStandIn.SubscriptionReceipt = subscriber;
		StandIn.Step();
		return s;
	}

	static Engine Line(int id)
	{
		return BeltScroll.getInst().GetEngine(id);
	}

	[Fact]
	public void DragScrollsTheCameraByTheFingersTravelAndBouncesBackAtTheBound()
	{
		Transform cam = Game().mainCamera.transform;
		Assert.Equal(0f, cam.position.y);
		Assert.False(Line(5).gameObject.activeSelf);

		// Finger down by 5 units: the camera rises 5, and line 5 (y 10) comes into view.
		Finger(360, 900);
		Finger(360, 800);
		Finger(360, 600);
		Finger(360, 400);
		Assert.Equal(5f, cam.position.y, 3);
		Assert.True(Line(5).gameObject.activeSelf);

		// Finger up by 6 units: the camera passes the lower bound 0, and bounces back to it after release.
		Finger(360, 600);
		Finger(360, 800);
		Finger(360, 1000);
		Assert.True(cam.position.y < 0);
		// Dragged on past it, the camera still follows the finger, held back by one bounce only.
		float past = cam.position.y;
		Finger(360, 1100);
		Assert.True(cam.position.y < past - 0.5f);
		Finger(360, 1100, false);
		StandIn.Run(1.5f);
		Assert.Equal(0f, cam.position.y);

		// A press during a bounce ends it on the bound at once.
		Finger(360, 400);
		Finger(360, 700);
		Finger(360, 1000);
		Finger(360, 1000, false);
		Assert.True(cam.position.y < 0);
		Finger(360, 1000);
		Assert.Equal(0f, cam.position.y);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void RightSwipeSpeedsLineOneUntilTheReleaseSlowsItBack()
	{
		Game();
		Engine line = Line(1);
		float outBase = line.beltOut.velocity, inBase = line.beltIn.velocity;

		// Line 1 sits at y -2: pixel row 440. A swipe of 0.4 units to the right.
		Finger(300, 440);
		Finger(340, 440);
		Assert.True(line.beltOut.velocity < outBase - 1);
		Assert.True(line.beltIn.velocity < inBase - 1);

		Finger(340, 440, false);
		StandIn.Run(1);
		Assert.True(line.beltOut.velocity < outBase);
		StandIn.Run(1);
		Assert.Equal(outBase, line.beltOut.velocity, 4);
		Assert.Equal(inBase, line.beltIn.velocity, 4);
		Assert.Equal(1, GameMgr.getInst().dragNum);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void LeftFlickShopOpenOrControlOffNeitherSpeedsNorScrolls()
	{
		SceneBuilder s = Game();
		Transform cam = s.mainCamera.transform;
		Engine line = Line(1);
		float outBase = line.beltOut.velocity;

		// A fast flick to the left (1.5 units in a frame) is no swipe to the right.
		Finger(400, 440);
		Finger(250, 440);
		Assert.Equal(outBase, line.beltOut.velocity);
		Finger(250, 440, false);
		StandIn.Step();
		Assert.Equal(0, GameMgr.getInst().dragNum);

		s.gameUIMgr.eventUI.ShopButton.onClick.Invoke();
		Assert.True(Config.isInShopPanel);
		Finger(360, 900);
		Finger(360, 600);
		Finger(360, 600, false);
		Assert.Equal(0f, cam.position.y);
		s.gameUIMgr.uiShopPanel.transform.Find("ShopInfo/CloseButton").GetComponent<Button>().onClick.Invoke();
		Assert.False(Config.isInShopPanel);

		s.gameMgr.canControl = false;
		Finger(360, 900);
		Finger(360, 600);
		Finger(360, 600, false);
		Assert.Equal(0f, cam.position.y);

		s.gameMgr.canControl = true;
		Finger(360, 900);
		Finger(360, 600);
		Assert.Equal(3f, cam.position.y, 3);
	}

	[Fact]
	public void SubscriberSwipeSpeedsEveryVisibleLineAndTheReleaseAddsAnItemToEach()
	{
		Game(lines: 3, lv: 2, subscriber: true);
		float[] bases = new float[4];
		for (int id = 1; id <= 3; id++)
		{
			bases[id] = Line(id).beltOut.velocity;
		}

		// Swipe on line 2 (y 1: pixel row 740).
		Finger(300, 740);
		Finger(340, 740);
		for (int id = 1; id <= 3; id++)
		{
			Assert.True(Line(id).beltOut.velocity < bases[id] - 1);
		}
		Assert.NotNull(GameObject.Find("touchEffectTr(Clone)"));

		List<Mechanism>[] before = new List<Mechanism>[4];
		for (int id = 1; id <= 3; id++)
		{
			before[id] = new List<Mechanism>(Line(id).beltIn.itemMachines);
		}
		Finger(340, 740, false);
		Assert.Null(GameObject.Find("touchEffectTr(Clone)"));
		for (int id = 1; id <= 3; id++)
		{
			Assert.Contains(Line(id).beltIn.itemMachines, m => !before[id].Contains(m));
		}
		StandIn.Run(2);
		for (int id = 1; id <= 3; id++)
		{
			Assert.Equal(bases[id], Line(id).beltOut.velocity, 4);
		}
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void LinesOutOfViewLoadInTurnAndHideAfterTheirFirstCrush()
	{
		// Five lines: the camera starts at 9.36 and shows y 4.36 to 16.36 (lines 4 and 5). Lines 2 and 3
		// (y 1 and 4) are near enough to load at once; line 1 (y -2) waits for a free loading slot.
		Game(lines: 5, lv: 2);
		Assert.False(Line(1).gameObject.activeSelf);
		Assert.True(Line(2).gameObject.activeSelf);

		for (int step = 0; step < 1200 && Line(1).isLoading(); step++)
		{
			StandIn.Step();
		}

		for (int id = 1; id <= 3; id++)
		{
			Assert.False(Line(id).isLoading());
			Assert.False(Line(id).gameObject.activeSelf);
		}
		Assert.True(Line(4).gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ScrollRectContentMovesTheCameraAlongTheCurve()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Step();
		DropCameraScroll drop = SceneBuilder.Make<DropCameraScroll>("DropCameraScroll");
		drop.gameObject.SetActive(true);
		RectTransform content = drop.GetComponent<ScrollRect>().content;

		// y = 97 - 97 * d * d for the fraction d of 24542 scrolled: half way gives 72.75.
		content.anchoredPosition = new Vector2(0, 12271);
		StandIn.Step();
		Assert.Equal(72.75f, s.mainCamera.transform.position.y, 3);
		content.anchoredPosition = new Vector2(0, 24542);
		StandIn.Step();
		Assert.Equal(0f, s.mainCamera.transform.position.y, 3);
	}
}
