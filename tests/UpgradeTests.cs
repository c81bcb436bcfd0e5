// Upgrading lines (gold, ad, diamonds, rebirth), unlocking lines and levelling up, through the buttons.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its world through Game or TestWorld.Start, drives the game mostly by pressing
/// the buttons it finds under UI paths, and ends by asserting that StandIn.ErrorCount stayed at
/// zero.
/// </summary>
public class UpgradeTests
{
	// A new game whose lines 1..lines are unlocked at level lv (the save a longer game would hold).
	static SceneBuilder Game(int lines = 1, int lv = 1)
	{
		// Start with its defaults gives a new empty save folder and seeds Unity's Random with 1,
		// so every test begins from the same new game.
		SceneBuilder s = TestWorld.Start();
		for (int id = 2; id <= lines; id++)
		{
			s.gameMgr.createEngineInfo(id).state = 2;
		}
		s.gameMgr.getEngineInfo(1).lv = lv;
		s.gameMgr.maxUnlockEngineID = lines;
		// Running 0.2 s of game time lets the scene's update steps apply the edited save before a
		// test reads the UI.
		StandIn.Run(0.2f);
		return s;
	}

	static Engine Line(int id)
	{
		return BeltScroll.getInst().GetEngine(id);
	}

	static Button Btn(Transform root, string path)
	{
		return root.Find(path).GetComponent<Button>();
	}

	static string Txt(Transform root, string path)
	{
		return root.Find(path).GetComponent<Text>().text;
	}

	// A player can press only a shown, enabled button.
	static void Click(Button b)
	{
		// Buttons that a test must show as unpressable are invoked directly instead, as with
		// upButtonMore at 360 gold and the locked moneyBtn.
		Assert.True(b.gameObject.activeInHierarchy && b.interactable, b.name + " is not pressable");
		b.onClick.Invoke();
	}

	static Transform OpenLevelUpPanel(SceneBuilder s, int id)
	{
		Click(Line(id).engineUI.beltUpBtn);
		StandIn.Run(0.1f);
		// The level-up panel's paths used by the tests (upButton, rebirthBG, closeButton, item1)
		// all sit under its "bg" child.
		return s.gameUIMgr.beltLevelUpUI.transform.Find("bg");
	}

	// Earned gold fills the bar; the level-up button, then the tip's collect.
	static void LevelUp(SceneBuilder s)
	{
		// Adding exactly needExp as gold fills the bar; LevelUpRaisesTheLevelAndTheTipPaysItsGold
		// shows 599 gold leaves the button disabled at level 1 and 600 enables it.
		s.gameMgr.addGold(s.gameMgr.needExp);
		StandIn.Run(0.2f);
		Click(s.gameUIMgr.uiTopPanel.upBtn);
		// A subscriber's tip shows a different collect button, so the path is chosen by
		// subscriptionState.
		Click(Btn(s.gameUIMgr.tipUI.transform, s.gameMgr.subscriptionState ? "tip/sureButtonVIP" : "tip/sureButton"));
		StandIn.Run(0.2f);
	}

	static Transform AdPanel(SceneBuilder s, int id)
	{
		Click(Line(id).engineUI.adsUpBtn);
		// The tip panel is shown by moving it to the local origin; after use the tests find it
		// parked at (5000, 5000, 0).
		Assert.Equal(Vector3.zero, s.gameUIMgr.uiTipPanel.transform.localPosition);
		return s.gameUIMgr.uiTipPanel.transform.Find("PanelInfo/ADSAndDiamondButton");
	}

	// Level 12 (every 4th from 12 offers free EXP) with the bar 60% full.
	static TopPanelUI FreeExpShown(SceneBuilder s)
	{
		// Level 11 plus one LevelUp gives level 12; adding six tenths of needExp then makes the
		// top panel swap upBtn for adsUpBtn.
		s.gameMgr.level = 11;
		LevelUp(s);
		s.gameMgr.addGold(s.gameMgr.needExp * 6 / 10);
		StandIn.Run(0.3f);
		TopPanelUI top = s.gameUIMgr.uiTopPanel;
		Assert.True(top.adsUpBtn.gameObject.activeSelf);
		Assert.False(top.upBtn.gameObject.activeSelf);
		return top;
	}

	[Fact]
	public void PlusOneSpendsTheShownPriceRaisesTheLineAndCloseStopsTheRefresh()
	{
		SceneBuilder s = Game();
		s.gameMgr.gold = 1000;
		Transform bg = OpenLevelUpPanel(s, 1);
		Assert.Equal("$25", Txt(bg, "upButton/goldText"));
		Click(Btn(bg, "upButton"));

		Engine e = Line(1);
		Assert.Equal("975", s.gameMgr.gold.ToString());
		Assert.Equal(2, e.getInfo().lv);
		Assert.Equal("LV 2", Txt(bg, "lvText"));
		Assert.Equal("2", Txt(e.engineUI.beltUpBtn.transform, "lvNum"));
		Assert.Equal(25, e.productivity);
		Assert.Equal(s.gameMgr.getBeltSpeed(2), e.beltSpeedNum);
		Assert.Equal("50", e.sellPrice.ToString());
		Assert.Equal("25", Txt(bg, "item1/fromLvText"));
		Assert.Equal("30", Txt(bg, "item1/toLvText"));

		// Too little gold greys the button on the next refresh.
		s.gameMgr.gold = 10;
		// The panel refreshes on a timer; 1.1 s is enough for one refresh to grey the button and
		// show $10.
		StandIn.Run(1.1f);
		Assert.False(Btn(bg, "upButton").interactable);
		Assert.Equal("$10", Txt(s.gameUIMgr.beltLevelUpUI.transform, "TopPanel/MoneyInfo/Text"));

		Click(Btn(bg, "closeButton"));
		Assert.False(s.gameUIMgr.beltLevelUpUI.gameObject.activeSelf);
		// After closing, the refresh stops: 5000 gold leaves the panel still showing $10 and the
		// greyed button.
		s.gameMgr.gold = 5000;
		StandIn.Run(1.5f);
		Assert.Equal("$10", Txt(s.gameUIMgr.beltLevelUpUI.transform, "TopPanel/MoneyInfo/Text"));
		Assert.False(Btn(bg, "upButton").interactable);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void PlusFiveWithTooLittleGoldDoesNothingAndNear100OffersWhatIsLeft()
	{
		SceneBuilder s = Game();
		s.gameMgr.gold = 360;
		Transform bg = OpenLevelUpPanel(s, 1);
		Button more = Btn(bg, "upButtonMore");
		// Five levels from level 1 cost $361, one more than the 360 held, so the direct press
		// changes neither level nor gold.
		Assert.Equal("$361", Txt(bg, "upButtonMore/goldText"));
		Assert.False(more.interactable);
		more.onClick.Invoke();
		Assert.Equal(1, Line(1).getInfo().lv);
		Assert.Equal("360", s.gameMgr.gold.ToString());

		s.gameMgr.gold = 361;
		StandIn.Run(1.1f);
		Click(more);
		Assert.Equal(6, Line(1).getInfo().lv);
		Assert.Equal("0", s.gameMgr.gold.ToString());

		// At 97 only 97 and 98 are affordable: +2 at their price.
		Line(1).getInfo().lv = 97;
		// Gold is set to exactly the sum of the level 97 and 98 prices, so the +5 button shrinks
		// to +2 at that sum and spends everything, leaving level 99.
		BigInteger two = s.gameMgr.getBeltUpNeedGold(1, BeltUpType.beltSpeed, 97) + s.gameMgr.getBeltUpNeedGold(1, BeltUpType.beltSpeed, 98);
		s.gameMgr.gold = two;
		StandIn.Run(1.1f);
		Assert.Equal("+2", Txt(bg, "upButtonMore/Text (1)"));
		Assert.Equal("$" + s.gameMgr.getUnitOnePointString(two), Txt(bg, "upButtonMore/goldText"));
		Click(more);
		Assert.Equal(99, Line(1).getInfo().lv);
		Assert.Equal("0", s.gameMgr.gold.ToString());
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void AdUpgradeAddsTenLevelsAndStopsAt100()
	{
		SceneBuilder s = Game(2);
		Click(Btn(AdPanel(s, 2), "ADSButton"));
		// One ad adds ten levels, 1 to 11, and parks the tip panel off screen.
		Assert.Equal(11, Line(2).getInfo().lv);
		Assert.Equal(new Vector3(5000, 5000, 0), s.gameUIMgr.uiTipPanel.transform.localPosition);

		Line(2).getInfo().lv = 95;
		// From 95 the ten levels stop at 100, and once there the line's ad button is hidden after
		// the next refresh.
		Click(Btn(AdPanel(s, 2), "ADSButton"));
		Assert.Equal(100, Line(2).getInfo().lv);
		StandIn.Run(0.5f);
		Assert.False(Line(2).engineUI.adsUpBtn.gameObject.activeSelf);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void DiamondPathsWithTooFewDiamondsChangeNothing()
	{
		SceneBuilder s = Game(3, 100);
		// Ten levels cost five diamonds; with four, the not-enough notice slides to y -830 and the
		// line stays at level 1.
		Config.CurrentDiamond = 4;
		Click(Btn(AdPanel(s, 2), "DiamondButton"));
		Assert.Equal(1, Line(2).getInfo().lv);
		Assert.Equal(-830f, s.gameUIMgr.noEnoughTup.transform.localPosition.y);

		Transform bg = OpenLevelUpPanel(s, 1);
		// The rebirth and free-EXP diamond buttons also refuse four diamonds: level, rebirth
		// count, needExp and the diamond count are all unchanged.
		Click(Btn(bg, "rebirthBG/DiamondButton"));
		Assert.Equal(100, Line(1).getInfo().lv);
		Assert.Equal(0, Line(1).getInfo().rebirthLv);
		Click(Btn(bg, "closeButton"));

		TopPanelUI top = FreeExpShown(s);
		BigInteger need = s.gameMgr.needExp;
		Click(top.adsUpBtn);
		Click(Btn(s.gameUIMgr.uiTipPanel.transform, "PanelInfo/ADSAndDiamondButton/DiamondButton"));
		StandIn.Run(1);
		Assert.Equal(need, s.gameMgr.needExp);
		Assert.Equal(4, Config.CurrentDiamond);

		// Five diamonds buy the line's ten levels.
		Config.CurrentDiamond = 5;
		Click(Btn(AdPanel(s, 2), "DiamondButton"));
		Assert.Equal(11, Line(2).getInfo().lv);
		Assert.Equal(0, Config.CurrentDiamond);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void RebirthAt100NeedsTwoLaterLinesAndResetsTheLineForAHigherScale()
	{
		SceneBuilder s = Game(3, 99);
		Line(2).getInfo().lv = 100;
		s.gameMgr.gold = 100000;
		Transform bg = OpenLevelUpPanel(s, 1);
		Click(Btn(bg, "upButton"));
		// Reaching 100 closes the panel; reopened it offers rebirth in place of the upgrades.
		Assert.False(s.gameUIMgr.beltLevelUpUI.gameObject.activeSelf);
		bg = OpenLevelUpPanel(s, 1);
		Assert.True(bg.Find("rebirthBG").gameObject.activeSelf);
		Assert.False(bg.Find("upButton").gameObject.activeSelf);

		Click(Btn(bg, "rebirthBG/rebirthButton"));
		Assert.Equal(1, Line(1).getInfo().lv);
		Assert.Equal(1, Line(1).getInfo().rebirthLv);
		Assert.Equal(102, s.gameMgr.globalSellScale);
		Assert.Equal("134", Line(1).sellPrice.ToString());
		Assert.Equal(s.gameMgr.getSellPrice(2, 100).ToString(), Line(2).sellPrice.ToString());

		Line(1).getInfo().lv = 100;
		Config.CurrentDiamond = 5;
		StandIn.Run(1.1f);
		// A diamond rebirth at level 100 costs all five diamonds and adds a second rebirth level.
		Click(Btn(bg, "rebirthBG/DiamondButton"));
		Assert.Equal(2, Line(1).getInfo().rebirthLv);
		Assert.Equal(0, Config.CurrentDiamond);
		Click(Btn(bg, "closeButton"));

		// Line 2 has one later line only: a tip names the level that allows it.
		bg = OpenLevelUpPanel(s, 2);
		Assert.False(bg.Find("rebirthBG").gameObject.activeSelf);
		// The tip text is language entry 88 followed by the level 15.
		Assert.Equal(GameDataMgr.getInst().getLanguageTxt(88) + 15, Txt(bg, "canNotRebirthTip/resetTips"));
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void UnlockingAtTheRightLevelMakesTheLineProduce()
	{
		SceneBuilder s = Game();
		LevelUp(s);
		LevelUp(s);
		LevelUp(s);
		// Level 4: line 2 (level 5) shows its unlock, not yet pressable, with no ad offer.
		BeltUnLockUI unlock = Line(2).engineUI.GetComponentsInChildren<BeltUnLockUI>()[0];
		Button money = Btn(unlock.transform, "moneyBtn");
		Assert.False(money.interactable);
		Assert.False(unlock.transform.Find("adsBtn").gameObject.activeSelf);
		money.onClick.Invoke();
		Assert.Equal(0, Line(2).getInfo().state);
		// The player scrolls far up, which hides line 2, and back down, which shows it again.
		foreach (float y in new[] { 40f, 0f })
		{
			s.mainCamera.transform.position = new Vector3(0, y, s.mainCamera.transform.position.z);
			// Moving the camera and calling checkInCameraView by hand stands in for a scroll; the
			// line must come back active at y 0.
			s.beltScroll.checkInCameraView(y);
		}
		Assert.True(Line(2).gameObject.activeSelf);

		LevelUp(s);
		Assert.Equal(5, s.gameMgr.level);
		StandIn.Run(0.5f);
		Click(money);
		Assert.Equal(2, Line(2).getInfo().state);
		Assert.Equal(2, s.gameMgr.maxUnlockEngineID);
		// Exactly one new-line effect is spawned by the unlock.
		Assert.Single(s.gameUIMgr.GetComponentsInChildren<OpenNewBeltEffectUI>());
		Assert.True(Line(2).engineUI.upBtnTr.gameObject.activeSelf);

		BigInteger gold = s.gameMgr.gold;
		// Level 1 makes an item every 3 s and a batch of 6 fills the nozzle: the first sale comes near 19 s.
		StandIn.Run(30);
		// One item every 3 s, not two: the grinder has crushed about ten of them.
		Assert.InRange(Line(2).beltIn.gearGrinder.smashNum, 7, 10);
		Assert.True(Line(2).sellCount > 0, "line 2 sold nothing");
		Assert.True(s.gameMgr.gold > gold);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void AdsUnlockEarlyOneAdPerMissingLevelCountedWithinALevel()
	{
		SceneBuilder s = Game();
		for (int i = 0; i < 7; i++)
		{
			LevelUp(s);
		}
		// Level 8: unlocking line 2 makes line 3 (level 10) unlockable.
		Assert.Empty(Line(3).engineUI.GetComponentsInChildren<BeltUnLockUI>());
		Click(Btn(Line(2).engineUI.GetComponentsInChildren<BeltUnLockUI>()[0].transform, "moneyBtn"));
		StandIn.Run(0.1f);
		Transform unlock = Line(3).engineUI.GetComponentsInChildren<BeltUnLockUI>()[0].transform;
		Assert.Equal("0/2", Txt(unlock, "adsBtn/Text"));
		Click(Btn(unlock, "adsBtn"));
		StandIn.Run(0.6f);
		Assert.Equal("1/2", Txt(unlock, "adsBtn/Text"));
		Assert.Equal(0, Line(3).getInfo().state);

		// A level-up clears the count: one level missing now needs one ad.
		LevelUp(s);
		Assert.Equal("0/1", Txt(unlock, "adsBtn/Text"));
		Click(Btn(unlock, "adsBtn"));
		Assert.Equal(2, Line(3).getInfo().state);
		Assert.Equal(3, s.gameMgr.maxUnlockEngineID);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void LevelUpRaisesTheLevelAndTheTipPaysItsGold()
	{
		SceneBuilder s = Game();
		TopPanelUI top = s.gameUIMgr.uiTopPanel;
		s.gameMgr.addGold(599);
		StandIn.Run(0.2f);
		Assert.False(top.upBtn.interactable);
		s.gameMgr.addGold(1);
		StandIn.Run(0.2f);
		Click(top.upBtn);
		Assert.Equal(2, s.gameMgr.level);
		Assert.Equal("2", top.lvTxt.text);
		// Gold paid by the tip does not count toward the bar: needExp stays 6570 after collecting
		// getOffLineGold(30).
		Assert.Equal("6570", s.gameMgr.needExp.ToString());

		BigInteger pay = s.gameMgr.getOffLineGold(30);
		Transform tip = s.gameUIMgr.tipUI.transform.Find("tip");
		Assert.Equal(s.gameMgr.getUnitOnePointString(pay), Txt(tip, "sureButton/earnbg/earnTxt"));
		BigInteger gold = s.gameMgr.gold;
		Click(Btn(tip, "sureButton"));
		Assert.Equal((gold + pay).ToString(), s.gameMgr.gold.ToString());
		StandIn.Run(0.2f);
		Assert.False(s.gameUIMgr.tipUI.gameObject.activeSelf);
		Assert.Equal("6570", s.gameMgr.needExp.ToString());
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void FreeExpDrainsTheBarByAdOrAtOnceForASubscriber()
	{
		SceneBuilder s = Game();
		TopPanelUI top = FreeExpShown(s);
		Click(top.adsUpBtn);
		Click(Btn(s.gameUIMgr.uiTipPanel.transform, "PanelInfo/ADSAndDiamondButton/ADSButton"));
		// The ad drains the bar over time; 3 s takes it to zero, and the up button then gives
		// level 13.
		StandIn.Run(3);
		Assert.Equal("0", s.gameMgr.needExp.ToString());
		Click(top.upBtn);
		Assert.Equal(13, s.gameMgr.level);

		// Level 13 is no 4th level: no free EXP past the random fill.
		s.gameMgr.addGold(s.gameMgr.needExp * 6 / 10);
		StandIn.Run(0.3f);
		Assert.False(top.adsUpBtn.gameObject.activeSelf);

		// A second world with a subscription receipt: the adsUpBtn press drains the bar without
		// opening the tip panel, which stays parked.
		s = TestWorld.Start();
		StoreStandIn.SubscriptionReceipt = true;
		StandIn.Run(0.2f);
		Assert.True(s.gameMgr.subscriptionState);
		top = FreeExpShown(s);
		// Under 50 left: the bar still drains, one point a step.
		s.gameMgr.addGold(s.gameMgr.needExp - 30);
		Click(top.adsUpBtn);
		StandIn.Run(3);
		Assert.Equal(new Vector3(5000, 5000, 0), s.gameUIMgr.uiTipPanel.transform.localPosition);
		Assert.Equal("0", s.gameMgr.needExp.ToString());
		Assert.Equal(0, StandIn.ErrorCount);
	}
}
