using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventsTests
{
	/// <summary>
	/// Finds a child by a slash-separated path below root, such as
	/// "PanelInfo/ADSAndDiamondButton/ADSButton", and returns its Button.
	/// </summary>
	static Button Btn(Component root, string path)
	{
		return root.transform.Find(path).GetComponent<Button>();
	}

	/// <summary>
	/// The buff rows under the event UI; the tests read their count as the number of buffs shown.
	/// </summary>
	static BuffItem[] BuffItems(SceneBuilder s)
	{
		return s.gameUIMgr.eventUI.eventBuffTrLst.GetComponentsInChildren<BuffItem>();
	}

	static BigInteger Sale(SceneBuilder s)
	{
		BigInteger before = s.gameMgr.gold;
		s.beltScroll.GetEngine(1).sellItem();
		return s.gameMgr.gold - before;
	}

	// The waiting event rides line 1's belt; selling it starts the event bar, whose button opens the tip panel.
	static void OpenEvent(SceneBuilder s, gameEventType type)
	{
		// Set before the item is made, so the item takes this event type; the event button's icon,
		// "bouns_0" plus the type's number, confirms it.
		s.beltScroll.curWaitEventType = type;
		Engine e1 = s.beltScroll.GetEngine(1);
		BeltItemEvent item = (BeltItemEvent)e1.createSpecialItemBeltIn(Vector2.zero);
		Assert.Contains(item, e1.beltIn.itemMachines);
		item.sell();
		StandIn.Step();
		Button eventBtn = Btn(s.gameUIMgr.eventUI, "eventBtn");
		Assert.True(eventBtn.gameObject.activeSelf);
		Assert.Equal("bouns_0" + (int)type, eventBtn.transform.Find("buffIcon").GetComponent<Image>().sprite.name);
		// Opens the event's tip: the tip panel for the buff events here, and the common tip for
		// the statue.
		eventBtn.onClick.Invoke();
		StandIn.Step();
	}

	static void TipButton(SceneBuilder s, string name)
	{
		Btn(s.gameUIMgr.uiTipPanel, "PanelInfo/ADSAndDiamondButton/" + name).onClick.Invoke();
		StandIn.Step();
	}

	[Fact]
	public void VirusAccelerateFromTheTipPanelSpeedsTheLinesAndItsEndRestoresThem()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		Engine e1 = s.beltScroll.GetEngine(1);
		Renderer belt = e1.beltIn.transform.Find("belt").GetComponent<Renderer>();
		float inSpeed = e1.beltIn.velocity, outSpeed = e1.beltOut.velocity;

		OpenEvent(s, gameEventType.virusAccelerate);
		Assert.Equal(Vector3.zero, s.gameUIMgr.uiTipPanel.transform.localPosition);
		TipButton(s, "ADSButton");
		Assert.Equal(-8f, e1.beltIn.velocity);
		Assert.Equal(-8f, e1.beltOut.velocity);
		Assert.StartsWith("belt_accelerate", belt.material.name);
		BuffItem item = Assert.Single(BuffItems(s));
		Assert.Equal("01:00", item.transform.Find("timeTxt").GetComponent<Text>().text);

		// With times cut to 2, the 2.5 s run reaches the end without waiting out the whole
		// countdown.
		item.info.times = 2;
		StandIn.Run(2.5f);
		Assert.Equal(inSpeed, e1.beltIn.velocity);
		Assert.Equal(outSpeed, e1.beltOut.velocity);
		Assert.DoesNotContain("accelerate", belt.material.name);
		Assert.Empty(s.gameMgr.buffLst);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void SuperAccelerateTriplesTheSellPriceAndRestoresIt()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		Engine e1 = s.beltScroll.GetEngine(1);
		BigInteger plain = Sale(s);
		int perMinute = e1.beltIn.materialMachine.createCountMinute;

		OpenEvent(s, gameEventType.superAccelerate);
		TipButton(s, "ADSButton");
		Assert.Equal(plain * 3, Sale(s));
		// The event also sets 650 per minute and a -8 input belt speed, and enables bloom and
		// radial blur on the camera.
		Assert.Equal(650, e1.beltIn.materialMachine.createCountMinute);
		Assert.Equal(-8f, e1.beltIn.velocity);
		Assert.True(s.mainCamera.GetComponent<BloomEffect>().enabled);
		Assert.True(s.mainCamera.GetComponent<RadialBlurEffect2>().enabled);

		// 40 s outlasts the event, so the price, the rate and both camera effects must be back as
		// they were.
		StandIn.Run(40);
		Assert.Equal(plain, Sale(s));
		Assert.Equal(perMinute, e1.beltIn.materialMachine.createCountMinute);
		Assert.False(s.mainCamera.GetComponent<BloomEffect>().enabled);
		Assert.False(s.mainCamera.GetComponent<RadialBlurEffect2>().enabled);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void DashboardByDiamondsSetsTheMultipleUntilItsCountdownEnds()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		EventUI ev = s.gameUIMgr.eventUI;
		Assert.False(ev.dasgboardButton.gameObject.activeSelf); // in the guide with one line
		Config.isInGuide = false;
		StandIn.Run(1.1f);
		Assert.True(ev.dasgboardButton.gameObject.activeSelf);
		BigInteger plain = Sale(s);
		GameObject window1 = ev.transform.Find("Dashboard/Window1").gameObject, window2 = ev.transform.Find("Dashboard/Window2").gameObject;
		Assert.True(window1.activeSelf && !window2.activeSelf);

		ev.dasgboardButton.onClick.Invoke();
		Dashboard d = s.gameUIMgr.uidashboard;
		Assert.True(d.gameObject.activeSelf);
		// With too few diamonds the press spends nothing and sets no multiple, so sales stay at
		// plain.
		Config.CurrentDiamond = 4;
		Btn(d, "Panel/DiamondButton").onClick.Invoke();
		Assert.Equal(4, Config.CurrentDiamond);
		Assert.Equal(0f, Config.dashboardInfo.multiple);
		Assert.Equal(0, Config.dashboardInfo.duration);
		Assert.Equal(plain, Sale(s));

		// With 9 diamonds the press takes 5, leaving 4, and sets multiple 2 at mlevel 1, which
		// doubles each sale.
		Config.CurrentDiamond = 9;
		Btn(d, "Panel/DiamondButton").onClick.Invoke();
		StandIn.Step();
		Assert.Equal(4, Config.CurrentDiamond);
		Assert.Equal(2f, Config.dashboardInfo.multiple);
		Assert.Equal(1, Config.dashboardInfo.mlevel);
		Assert.Equal("0:9:59", d.transform.Find("Panel/TimeText").GetComponent<Text>().text);
		Assert.EndsWith("x2", d.transform.Find("Panel/ContentText").GetComponent<Text>().text);
		Assert.Equal(plain * 2, Sale(s));
		Assert.EndsWith("x2", ev.transform.Find("Dashboard/Window2/Text").GetComponent<Text>().text);
		Assert.True(!window1.activeSelf && window2.activeSelf); // one gauge window at a time

		Btn(d, "Panel/CloseButton").onClick.Invoke();
		Assert.False(d.gameObject.activeSelf);
		Text money = d.transform.Find("TopPanel/MoneyInfo/Text").GetComponent<Text>();
		string shown = money.text;
		s.gameMgr.addGold(1000, false);
		StandIn.Run(1.5f);
		Assert.Equal(shown, money.text); // its loops stopped
		// A duration of 2 runs out within the 2.5 s run: the multiple returns to 0 and sales
		// return to plain.
		Config.dashboardInfo.duration = 2;
		StandIn.Run(2.5f);
		Assert.Equal(0f, Config.dashboardInfo.multiple);
		Assert.Equal(plain, Sale(s));
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void BuffItemReachingZeroRemovesItsBuff_AndTheDiamondButtonCostsFive()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		Engine e1 = s.beltScroll.GetEngine(1);
		int perMinute = e1.beltIn.materialMachine.createCountMinute;

		// At 4 diamonds the diamond button adds no buff and spends nothing; the next press shows
		// that it costs 5.
		Config.CurrentDiamond = 4;
		OpenEvent(s, gameEventType.productivityAccelerate);
		TipButton(s, "DiamondButton");
		Assert.Empty(s.gameMgr.buffLst);
		Assert.Equal(4, Config.CurrentDiamond);

		Config.CurrentDiamond = 7;
		TipButton(s, "DiamondButton");
		Assert.Equal(2, Config.CurrentDiamond);
		// The productivity buff sets 620 per minute, and its row starts at 30 times.
		Assert.Equal(620, e1.beltIn.materialMachine.createCountMinute);
		BuffItem item = Assert.Single(BuffItems(s));
		Assert.Equal(30, item.info.times);

		// With one time left, 1.5 s is enough to remove the row and the buff and bring back the
		// old rate.
		item.info.times = 1;
		StandIn.Run(1.5f);
		Assert.Empty(BuffItems(s));
		Assert.Empty(s.gameMgr.buffLst);
		Assert.Equal(perMinute, e1.beltIn.materialMachine.createCountMinute);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void EventButtonAppearsAfterItsWaitThenHidesAndWaitsAgain()
	{
		SceneBuilder s = TestWorld.Start();
		// Level 5 and guide step 5 carry over across Quit and the start with newSave false, so the
		// event timer runs as for a player past the guide.
		s.gameMgr.level = 5;
		s.gameMgr.guideIndex = 5;
		StandIn.Quit();
		s = TestWorld.Start(newSave: false);
		Button eventBtn = Btn(s.gameUIMgr.eventUI, "eventBtn");
		StandIn.Run(29);
		Assert.False(eventBtn.gameObject.activeSelf);
		StandIn.Run(2);
		Assert.True(eventBtn.gameObject.activeSelf);
		Assert.StartsWith("bouns_0", eventBtn.transform.Find("buffIcon").GetComponent<Image>().sprite.name);
		Assert.InRange(eventBtn.transform.Find("eventBar").GetComponent<Image>().fillAmount, 0.01f, 0.99f);
		StandIn.Run(10);
		Assert.False(eventBtn.gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void StatueOpensItsTipWhoseCollectPays250SecondsOfOfflineGold()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		BigInteger before = s.gameMgr.gold;
		OpenEvent(s, gameEventType.mysteriousStatue);
		CommonTipUI tip = s.gameUIMgr.tipUI;
		// The statue opens the common tip, not the tip panel, and raises the statue count to 1.
		Assert.True(tip.havaTip);
		Assert.Equal(1, s.gameMgr.mysteriousStatueNum);
		Btn(tip, "tip/sureButton").onClick.Invoke();
		StandIn.Run(0.5f);
		Assert.Equal(s.gameMgr.getOffLineGold(250), s.gameMgr.gold - before);
		Assert.False(tip.gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void AdsBuffDoublesSalesAndExtends_AndASubscriberKeepsItAsVip()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		BigInteger plain = Sale(s);
		EventBtnAds adsBtn = s.gameUIMgr.eventUI.eventBtnAds;
		Button press = adsBtn.GetComponent<Button>();
		// The ads button starts an ads buff of 300 times, hides itself and doubles sales.
		press.onClick.Invoke();
		EventBuffInfo info = s.gameMgr.getEventBuffByType(gameEventType.ads);
		Assert.Equal(300, info.times);
		Assert.False(adsBtn.gameObject.activeSelf);
		Assert.Equal(plain * 2, Sale(s));

		// The boost ends and the offer comes back, pressable only while an ad is ready.
		StandIn.Run(301);
		Assert.Null(s.gameMgr.getEventBuffByType(gameEventType.ads));
		Assert.Equal(plain, Sale(s));
		Assert.True(adsBtn.gameObject.activeSelf && press.interactable);
		Assert.Equal("+5", adsBtn.timeText.text);
		// When no ad is available, the returned button stays shown but cannot be pressed after 1.1
		// s; making ads available again restores it.
		SimpleADS.AdService.Available = false;
		StandIn.Run(1.1f);
		Assert.True(adsBtn.gameObject.activeSelf && !press.interactable);
		SimpleADS.AdService.Available = true;
		StandIn.Run(1.1f);
		press.onClick.Invoke();
		info = s.gameMgr.getEventBuffByType(gameEventType.ads);
		Assert.Equal(300, info.times);

		// Pressed again while the buff runs, the button adds to that buff, taking it from 300 to
		// 600 times, rather than making a second row.
		adsBtn.gameObject.SetActive(true);
		adsBtn.updateUI(5);
		adsBtn.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(600, info.times);
		Assert.Single(BuffItems(s));

		UnityEngine.Purchasing.StoreStandIn.PayNext = true;
		s.platformHelper.purchaser.DoIapPurchase(0, state => { });
		StandIn.Run(1.5f);
		Assert.True(s.gameMgr.subscriptionState);
		Assert.True(info.isVip);
		Assert.Equal("VIP x2", Assert.Single(BuffItems(s)).transform.Find("timeTxt").GetComponent<Text>().text);
		Assert.Equal(plain * 2, Sale(s));
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void SavedBuffsComeBackOnTheNextStart()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		OpenEvent(s, gameEventType.mysteriousGift);
		TipButton(s, "ADSButton");
		Assert.True(s.beltScroll.havaGiffBuff);
		bool gift = false;
		// Draws up to 20 special items until one is named "buff_gift...", since a single draw need
		// not give one.
		for (int i = 0; i < 20 && !gift; i++)
		{
			Transform t = s.beltScroll.getSpecialItem();
			gift = t != null && t.name.StartsWith("buff_gift");
		}
		Assert.True(gift);
		OpenEvent(s, gameEventType.virusAccelerate);
		TipButton(s, "ADSButton");
		// Quit, then a start with newSave false, must bring back both rows, the gift flag and the
		// -8 belt speed.
		StandIn.Quit();

		s = TestWorld.Start(newSave: false);
		StandIn.Run(1);
		Assert.Equal(2, BuffItems(s).Length);
		Assert.True(s.beltScroll.havaGiffBuff);
		Assert.Equal(-8f, s.beltScroll.GetEngine(1).beltIn.velocity);

		// A subscriber's next start adds the one VIP x2 to them: twice the price, not four times.
		BigInteger plain = Sale(s);
		s.gameMgr.subscriptionState = true;
		StandIn.Quit();
		s = TestWorld.Start(newSave: false);
		UnityEngine.Purchasing.StoreStandIn.SubscriptionReceipt = true;
		StandIn.Run(1);
		Assert.Equal(3, BuffItems(s).Length);
		Assert.Equal(plain * 2, Sale(s));
		Assert.Equal(0, StandIn.ErrorCount);
	}
}
