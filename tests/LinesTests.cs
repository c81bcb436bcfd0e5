// Production lines make ice cream and earn gold (material machine, grinder, ice-cream machine,
// sale), on the example's contact model (example/Contacts.cs).
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LinesTests
{
	static Engine Line(int id)
	{
		return BeltScroll.getInst().GetEngine(id);
	}

	/// <summary>A new game with line id unlocked at level lv (line 1 is unlocked by a new game).</summary>
	static SceneBuilder Game(int id, int lv)
	{
		SceneBuilder s = TestWorld.Start();
		EngineInfo info = id == 1 ? s.gameMgr.getEngineInfo(1) : s.gameMgr.createEngineInfo(id);
		info.state = 2;
		info.lv = lv;
		s.gameMgr.maxUnlockEngineID = id;
		StandIn.Step();
		return s;
	}

	static void Finger(float x, float y, bool down = true)
	{
		StandIn.SetMouse(new Vector3(x, y, 0), down);
		StandIn.Step();
	}

	[Theory]
	[InlineData(1, EngineType.oneGear)]   // cones
	[InlineData(2, EngineType.oneAtuom)]  // two block machines
	[InlineData(3, EngineType.oneBlock)]  // one block machine
	public void ALineOfEachEngineTypeSellsAndEarnsItsPriceTimesTheUnitsSold(int id, EngineType type)
	{
		SceneBuilder s = Game(id, 30);
		Engine line = Line(id);
		Assert.Equal(type, line.engineType);

		StandIn.Run(20);
		Assert.True(line.sellCount > 0, "line " + id + " sold nothing");
		Assert.Equal((line.sellPrice * line.sellCount).ToString(), s.gameMgr.gold.ToString());
		string shown = "+$" + s.gameMgr.getUnitOnePointString(line.sellPrice);
		Assert.Contains(line.engineUI.GetComponentsInChildren<FlyGold>(), f => f.GetComponent<Text>().text == shown);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void AContinuedGameEarnsOnLinesOneToThreeAtTheDashboardMultipleTimesTheSellScale()
	{
		TestWorld.Start();
		for (int id = 1; id <= 3; id++)
		{
			EngineInfo info = id == 1 ? GameMgr.getInst().getEngineInfo(1) : GameMgr.getInst().createEngineInfo(id);
			info.state = 2;
			info.lv = 30;
		}
		StandIn.Quit();

		SceneBuilder s = TestWorld.Start(newSave: false);
		StandIn.Step();
		Assert.Equal(3, s.gameMgr.maxUnlockEngineID);
		// The price dashboard's ad button (x2), and a sell scale of 3 as the super accelerate event sets it.
		s.gameUIMgr.OpenDashboard(1);
		s.gameUIMgr.uidashboard.transform.Find("Panel/Button").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(2f, Config.dashboardInfo.multiple);
		s.beltScroll.setSellPriceScale(3f);
		BigInteger before = s.gameMgr.gold;

		StandIn.Run(20);
		BigInteger earned = 0;
		for (int id = 1; id <= 3; id++)
		{
			Assert.True(Line(id).sellCount > 0, "line " + id + " sold nothing");
			earned += Line(id).sellPrice * 6 * Line(id).sellCount;
		}
		Assert.Equal((before + earned).ToString(), s.gameMgr.gold.ToString());
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Theory]
	[InlineData(2)]  // two block machines
	[InlineData(3)]  // one block machine
	public void ABlockLineUpgradedWhileItsBatchMovesOutSellsTheNozzlesThatMadeIt(int id)
	{
		SceneBuilder s = Game(id, 20);
		Engine line = Line(id);
		Transform row = line.beltOut.iceCream is IceCreamBlock block ? block.moveBottomTr : ((IceCreamTwoBlock)line.beltOut.iceCream).moveBottomTr;
		float home = row.position.x;
		for (int i = 0; i < 2000 && row.position.x > home - 0.05f; i++)
			StandIn.Step();

		// Two nozzles made this batch; the ad's ten levels (to 30) bring a third for the next one.
		Assert.True(line.engineUI.adsUpBtn.gameObject.activeSelf);
		line.engineUI.adsUpBtn.onClick.Invoke();
		s.gameUIMgr.uiTipPanel.transform.Find("PanelInfo/ADSAndDiamondButton/ADSButton").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(30, line.getInfo().lv);
		int sold = line.sellCount;
		for (int i = 0; i < 2000 && line.sellCount == sold; i++)
			StandIn.Step();
		StandIn.Run(0.6f);
		Assert.Equal(2, System.Array.FindAll(line.engineUI.GetComponentsInChildren<FlyGold>(), f => f.transform.position.x < 9999).Length);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ANewGamesFirstLineHoldsItsOneItemUntilThePlayersSwipesPushItIntoTheGrinder()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(10);
		Engine line = Line(1);
		Assert.Single(line.beltIn.itemMachines);
		Transform item = line.beltIn.itemMachines[0].transform;
		Vector3 resting = item.position;
		StandIn.Run(10);
		Assert.Equal(resting, item.position);
		Assert.Single(line.beltIn.itemMachines);
		Assert.Equal("0", s.gameMgr.gold.ToString());

		// Swipes to the right on line 1 (y -2: pixel row 440); two items make the six pieces one cone needs.
		for (int i = 0; i < 8 && line.sellCount == 0; i++)
		{
			Finger(200, 440);
			Finger(260, 440);
			Finger(320, 440);
			Finger(320, 440, false);
			StandIn.Run(2);
		}
		Assert.Equal(1, line.sellCount);
		Assert.Equal(line.sellPrice.ToString(), s.gameMgr.gold.ToString());
		Assert.Equal(1, s.gameMgr.guideIndex);
		Assert.Equal(0, StandIn.ErrorCount);
	}
}
