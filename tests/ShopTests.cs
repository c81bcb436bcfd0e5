using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class ShopTests
{
	readonly ITestOutputHelper o;
	public ShopTests(ITestOutputHelper o) { this.o = o; }

	static Button Btn(ShopItem it) { return it.transform.Find("Button").GetComponent<Button>(); }
	static string Txt(ShopItem it, string p) { return it.transform.Find(p).GetComponent<Text>().text; }

	[Fact]
	public void Explore()
	{
		SceneBuilder s = TestWorld.Start(isTest: true);
		StandIn.Run(1);
		EventUI ev = s.gameUIMgr.eventUI;
		UIShopPanel p = s.gameUIMgr.uiShopPanel;
		ev.ShopButton.onClick.Invoke();
		StandIn.Run(1);
		o.WriteLine("errs " + StandIn.ErrorCount + " panel pos " + p.transform.localPosition);
		foreach (var l in new[] { p.BonusItemList, p.DiamondItemList, p.BoostItemList })
			foreach (var it in l)
				o.WriteLine(it.shoptype + " " + it.ItemID + " act=" + it.gameObject.activeSelf + " cost='" + Txt(it, "Button/Text") + "' desc='" + Txt(it, "DescriptText") + "' off=" + it.transform.Find("Off").gameObject.activeSelf + " '" + Txt(it, "Off/OffText") + "' inter=" + Btn(it).interactable);
		o.WriteLine("top " + Txt2(p, "TopPanel/MoneyInfo/Text") + " " + Txt2(p, "TopPanel/DiamondInfo/Text") + " " + Txt2(p, "TopPanel/ProfitInfo/Text"));
		Config.CurrentDiamond = 1000;
		Btn(p.BonusItemList[1]).onClick.Invoke();
		var a = Config.shopGiftAwardList;
		o.WriteLine("award pest " + string.Join(",", a.pestObj) + " cnt " + string.Join(",", a.awardPestCount) + " money " + a.awardMoneyCount + " profit " + a.awardProfitCount);
		o.WriteLine("dia " + Config.CurrentDiamond + " profit " + Config.CurrentProfit + " errs " + StandIn.ErrorCount + " awardpos " + s.gameUIMgr.uiAwardTipPanel.transform.localPosition);
		var ap = s.gameUIMgr.uiAwardTipPanel.transform;
		foreach (var n in new[] { "Content/PestInfo", "Content/MoneyInfo", "Content/ProfitInfo" })
			o.WriteLine(n + " " + ap.Find(n).gameObject.activeSelf + " " + ap.Find(n + "/Text").GetComponent<Text>().text);
		// free bonus
		Btn(p.BonusItemList[0]).onClick.Invoke();
		o.WriteLine("free: buff " + Config._AllBuff["Bonus"] + " text '" + Txt(p.BonusItemList[0], "Button/Text") + "' errs " + StandIn.ErrorCount);
		StandIn.Run(2);
		o.WriteLine("free: buff " + Config._AllBuff["Bonus"] + " text '" + Txt(p.BonusItemList[0], "Button/Text") + "' inter " + Btn(p.BonusItemList[0]).interactable);
		// diamond anim
		int before = Config.CurrentDiamond;
		Btn(p.DiamondItemList[1]).onClick.Invoke();
		o.WriteLine("freedia " + before + " -> " + Config.CurrentDiamond + " inter " + Btn(p.DiamondItemList[1]).interactable + " buff " + Config._AllBuff["Diamond"]);
		var g = s.gameUIMgr.DiamondAnimation;
		for (int i = 0; i < 20; i++) { StandIn.Run(0.1f); o.WriteLine("t " + i + " obj0 " + g.coinCopyObj[0].position + " obj11 " + g.coinCopyObj[11].position); }
		// gift unpaid
		before = Config.CurrentDiamond;
		Btn(p.DiamondItemList[0]).onClick.Invoke();
		Btn(p.DiamondItemList[3]).onClick.Invoke();
		o.WriteLine("unpaid " + before + " -> " + Config.CurrentDiamond + " gift act " + p.DiamondItemList[0].gameObject.activeSelf);
		UnityEngine.Purchasing.StoreStandIn.PayNext = true;
		BigInteger g0 = s.gameMgr.gold;
		Btn(p.DiamondItemList[0]).onClick.Invoke();
		o.WriteLine("paid " + before + " -> " + Config.CurrentDiamond + " gift act " + p.DiamondItemList[0].gameObject.activeSelf + " gold " + g0 + " -> " + s.gameMgr.gold + " errs " + StandIn.ErrorCount);
		// boosts
		BigInteger price = s.gameMgr.getSellPrice(40, 100);
		Btn(p.BoostItemList[3]).onClick.Invoke();
		o.WriteLine("profit " + Config.CurrentProfit + " price " + price + " -> " + s.gameMgr.getSellPrice(40, 100) + " act " + p.BoostItemList[3].gameObject.activeSelf);
		g0 = s.gameMgr.gold; BigInteger off = s.gameMgr.getOffLineGold(7200);
		Btn(p.BoostItemList[1]).onClick.Invoke();
		o.WriteLine("skip " + g0 + " + " + off + " = " + s.gameMgr.gold);
		Btn(p.BoostItemList[0]).onClick.Invoke();
		o.WriteLine("noads " + s.gameMgr.isRemoveAds + " errs " + StandIn.ErrorCount);
		p.transform.Find("ShopInfo/CloseButton").GetComponent<Button>().onClick.Invoke();
		o.WriteLine("closed " + p.transform.localPosition + " inShop " + Config.isInShopPanel);
		StandIn.Run(1);
		o.WriteLine("errs " + StandIn.ErrorCount);
	}
	static string Txt2(UIShopPanel p, string path) { return p.transform.Find(path).GetComponent<Text>().text; }
	[Fact]
	public void Reload()
	{
		SceneBuilder s = TestWorld.Start(isTest: true);
		StandIn.Run(1);
		UIShopPanel p = s.gameUIMgr.uiShopPanel;
		s.gameUIMgr.eventUI.ShopButton.onClick.Invoke();
		Config.CurrentDiamond = 1000;
		Btn(p.BoostItemList[3]).onClick.Invoke();
		o.WriteLine("profit " + Config.CurrentProfit);
		StandIn.Quit();
		s = TestWorld.Start(newSave: false);
		StandIn.Run(1);
		o.WriteLine("reloaded profit " + Config.CurrentProfit + " flag " + Config.isBuyBoostProfit1 + " tile " + s.gameUIMgr.uiShopPanel.BoostItemList[3].gameObject.activeSelf + " errs " + StandIn.ErrorCount);
	}
}
