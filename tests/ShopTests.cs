/*
 * Drives the shop panel through its buttons in a started test world, then checks diamonds, gold,
 * fragments, profit and what the panel shows after each purchase. Each test calls Open first,
 * which fills the shared fields s and shop, so every helper and assertion that uses them needs
 * Open to have run. Click acts like a player and skips hidden or non-interactable buttons, so a
 * blocked purchase shows up as no change at all.
 */
using SimpleADS;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	SceneBuilder s;
	UIShopPanel shop;

	// The test archive has 40 lines, so the shop button shows; the player opens the shop.
	void Open(int diamonds)
	{
		s = TestWorld.Start(isTest: true);
		StandIn.Run(1);
		// Fails early if the shop button is hidden, because Click would otherwise skip it silently
		// and the test would go on against the wrong state.
		Assert.True(s.gameUIMgr.eventUI.ShopButton.gameObject.activeInHierarchy);
		Click(s.gameUIMgr.eventUI.ShopButton);
		shop = s.gameUIMgr.uiShopPanel;
		// Diamonds are set after the shop opens, so each test starts from exactly this balance
		// whatever the start gave.
		Config.CurrentDiamond = diamonds;
	}

	// A player's click reaches only a shown, interactable button.
	static void Click(Button b)
	{
		if (b.gameObject.activeInHierarchy && b.interactable)
			b.onClick.Invoke();
	}

	/// <summary>
	/// Transform.Find returns null for a missing path, so a wrong path fails with a null reference
	/// rather than an assertion.
	/// </summary>
	static Button Btn(Component c, string path = "Button") { return c.transform.Find(path).GetComponent<Button>(); }
	static string Txt(Component c, string path) { return c.transform.Find(path).GetComponent<Text>().text; }

	int Fragments()
	{
		int n = 0;
		// Sums the fragments of pest ids 0 to 11, so comparing the total before and after a
		// purchase counts the fragments it granted.
		for (int i = 0; i < 12; i++)
			n += s.gameMgr.getPestInfo(i).Fragment;
		return n;
	}

	[Fact]
	public void DiamondBonusPackChargesAndGrantsExactlyTheRolledRewards()
	{
		Open(160);
		// Two packs: with the test seed their rolls hold pests, a day of earnings and profit.
		for (int i = 1; i <= 2; i++)
		{
			BigInteger gold = s.gameMgr.gold, day = s.gameMgr.getOffLineGold(86400);
			int fragments = Fragments();
			float profit = Config.CurrentProfit;
			Click(Btn(shop.BonusItemList[2]));

			// Each pack costs 80, so the balance of 160 drops to 80 after the first pack and to 0
			// after the second.
			Assert.Equal(160 - 80 * i, Config.CurrentDiamond);
			ShopGiftAwardInfo award = Config.shopGiftAwardList;
			// Turns each reward kind into a count: awardTimes as pests, awardMoneyCount as whole
			// days, and profit in steps of 0.05 (0.1 gives 2). The three counts must add up to 3.
			int pests = s.gameMgr.awardTimes, days = (int)award.awardMoneyCount, boosts = (int)System.Math.Round(award.awardProfitCount / 0.05f);
			Assert.Equal(3, pests + days + boosts);
			Assert.Equal(fragments + award.awardPestCount[0] + award.awardPestCount[1] + award.awardPestCount[2], Fragments());
			// Gold grows by one day of offline gold per rolled day, using the amount measured
			// before the click; with no day rolled it stays the same.
			Assert.True(gold + day * days == s.gameMgr.gold);
			Assert.Equal(profit + award.awardProfitCount, Config.CurrentProfit, 4);
		}
		// The award tip is at the origin here, while the too-few-diamonds test expects it at
		// (5000, 5000, 0).
		Assert.Equal(Vector3.zero, s.gameUIMgr.uiAwardTipPanel.transform.localPosition);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ProfitTileRaisesTheSellPriceOnceAndHidesForGood()
	{
		Open(100);
		BigInteger price = s.gameMgr.getSellPrice(40, 100);
		Engine line = s.beltScroll.GetEngine(40);
		Assert.True(price == line.sellPrice);
		ShopItem tile = shop.BoostItemList[3];
		Click(Btn(tile));

		Assert.Equal(0, Config.CurrentDiamond);
		Assert.Equal(0.1f, Config.CurrentProfit);
		// Integer arithmetic adds a tenth: a price of 1000 becomes 1000 + 100000 / 1000 = 1100.
		Assert.True(price + price * 100 / 1000 == s.gameMgr.getSellPrice(40, 100));
		Assert.True(price + price * 100 / 1000 == line.sellPrice); // the running line sells at the new price at once
		Assert.False(tile.gameObject.activeSelf);
		StandIn.Run(1.5f);
		Assert.Equal("110%", Txt(shop, "TopPanel/ProfitInfo/Text"));

		// The boost is kept by the save, and the tile stays hidden on the next start.
		StandIn.Quit();
		// With newSave false the save folder is kept, so this start reads what Quit wrote.
		s = TestWorld.Start(newSave: false);
		Assert.Equal(0.1f, Config.CurrentProfit);
		Assert.False(s.gameUIMgr.uiShopPanel.BoostItemList[3].gameObject.activeSelf);
		Assert.True(s.gameUIMgr.uiShopPanel.BoostItemList[4].gameObject.activeSelf);
	}

	[Fact]
	public void SkipTilePaysItsSecondsOfOfflineGold()
	{
		Open(50);
		// The expected payout is 28800 seconds of offline gold, read before the click.
		BigInteger gold = s.gameMgr.gold, pay = s.gameMgr.getOffLineGold(28800);
		Click(Btn(shop.BoostItemList[2]));

		Assert.Equal(0, Config.CurrentDiamond);
		Assert.True(gold + pay == s.gameMgr.gold);
	}

	[Fact]
	public void TooFewDiamondsChargeNothingAndShowTheTip()
	{
		// 19 is below the cheapest of the three prices clicked here (20, 100 and 30 per the labels
		// test), so none may charge or grant anything.
		Open(19);
		BigInteger gold = s.gameMgr.gold;
		Click(Btn(shop.BonusItemList[1]));
		Click(Btn(shop.BoostItemList[3]));
		Click(Btn(shop.BoostItemList[1]));

		Assert.Equal(19, Config.CurrentDiamond);
		Assert.True(gold == s.gameMgr.gold);
		Assert.Equal(0f, Config.CurrentProfit);
		Assert.True(shop.BoostItemList[3].gameObject.activeSelf);
		Assert.Equal(new Vector3(5000, 5000, 0), s.gameUIMgr.uiAwardTipPanel.transform.localPosition);
		Assert.Equal(-830f, s.gameUIMgr.noEnoughTup.transform.localPosition.y);
	}

	[Fact]
	public void PurchasesWithTheUnpaidStoreGrantNothingAndAPaidGiftHidesForGood()
	{
		Open(0);
		BigInteger gold = s.gameMgr.gold;
		Click(Btn(shop.DiamondItemList[0]));
		Click(Btn(shop.DiamondItemList[5]));
		Click(Btn(shop.BoostItemList[0]));

		Assert.Equal(0, Config.CurrentDiamond);
		Assert.True(gold == s.gameMgr.gold);
		Assert.True(shop.DiamondItemList[0].gameObject.activeSelf);
		Assert.True(shop.BoostItemList[0].gameObject.activeSelf);
		Assert.False(s.gameMgr.isRemoveAds);

		StoreStandIn.PayNext = true;
		// The paid gift's gold is expected to equal 7200 seconds of offline gold, measured before
		// the click.
		BigInteger hours = s.gameMgr.getOffLineGold(7200);
		Click(Btn(shop.DiamondItemList[0]));
		Assert.Equal(300, Config.CurrentDiamond);
		Assert.True(gold + hours == s.gameMgr.gold);
		Assert.False(shop.DiamondItemList[0].gameObject.activeSelf);
		Assert.True(Config.isBuyNewplayerGift);
	}

	[Fact]
	public void FreeBonusCooldownBlocksASecondUseUntilItEnds()
	{
		Open(0);
		Button free = Btn(shop.BonusItemList[0]);
		Click(free);
		Assert.Equal(Vector3.zero, s.gameUIMgr.uiAwardTipPanel.transform.localPosition);
		BigInteger gold = s.gameMgr.gold;
		StandIn.Run(1.5f);
		Assert.False(free.interactable);
		// After 1.5 seconds the label counts down from four hours and reads 3:59:5 followed by one
		// digit.
		Assert.Matches(@"^3:59:5\d$", Txt(shop.BonusItemList[0], "Button/Text"));
		Click(free);
		Assert.True(gold == s.gameMgr.gold);

		// The cooldown runs out; with no video ready the tile stays off until one is.
		Config._AllBuff["Bonus"] = 2;
		AdService.Available = false;
		StandIn.Run(3);
		Assert.Equal("Watch", Txt(shop.BonusItemList[0], "Button/Text"));
		Assert.False(free.interactable);
		AdService.Available = true;
		StandIn.Run(1.5f);
		Assert.True(free.interactable);
	}

	[Fact]
	public void TabsSwitchAndFreeDiamondsLandOnTheTopBarAfterTheShopCloses()
	{
		Open(0);
		Transform views = shop.transform.Find("ShopInfo/ContentView");
		// The last child of ContentView is the scroll on top: Bonus by default, then Diamond once
		// its toggle is turned on.
		Assert.Equal("BonusScroll", views.GetChild(views.childCount - 1).name);
		shop.transform.Find("ShopInfo/ToggleInfo/Diamond").GetComponent<Toggle>().isOn = true;
		Assert.Equal("DiamondScroll", views.GetChild(views.childCount - 1).name);

		Click(Btn(shop.DiamondItemList[1]));
		Assert.Equal(5, Config.CurrentDiamond);
		Assert.False(Btn(shop.DiamondItemList[1]).interactable);

		Click(Btn(shop, "ShopInfo/CloseButton"));
		Assert.Equal(new Vector3(5000, 5000, 0), shop.transform.localPosition);
		// Right after closing, the top bar still reads 0; it reads 5 only after 2 seconds have
		// run.
		Assert.Equal("0", Txt(shop, "TopPanel/DiamondInfo/Text"));
		StandIn.Run(2);
		Assert.Equal("5", Txt(shop, "TopPanel/DiamondInfo/Text"));
		// The shop's own refresh loop stopped with the close.
		Config.CurrentDiamond = 9;
		StandIn.Run(2);
		Assert.Equal("5", Txt(shop, "TopPanel/DiamondInfo/Text"));
	}

	[Fact]
	public void ShopRowsKeepTheirOwnValuesFromTheFile()
	{
		Open(0);
		// The bonus prices of 80 and 30 match the charge in the bonus-pack test and the 30 that
		// the too-few-diamonds test cannot pay.
		Assert.Equal(new[] { "Watch", "30", "80" }, shop.BonusItemList.ConvertAll(t => Txt(t, "Button/Text")).ToArray());
		Assert.Equal("$4.99", Txt(shop.DiamondItemList[0], "Button/Text"));
		Assert.Equal("Diamonds x5", Txt(shop.DiamondItemList[1], "DescriptText"));
		Assert.Equal("$99.99", Txt(shop.DiamondItemList[7], "Button/Text"));
		Assert.Equal(new[] { "$2.99", "20", "50", "100", "200", "400" }, shop.BoostItemList.ConvertAll(t => Txt(t, "Button/Text")).ToArray());
		Assert.Equal(new[] { "Pest", "Skip", "Boost" }, Config.BonusWeightInfo.ConvertAll(w => w.Type).ToArray());
		Assert.Equal(new[] { 40, 50, 60 }, new[] { Config.BonusWeightInfo[0].Weight1, Config.BonusWeightInfo[0].Weight2, Config.BonusWeightInfo[0].Weight3 });
	}
}
