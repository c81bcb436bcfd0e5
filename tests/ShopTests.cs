using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class ShopTests
{
	readonly ITestOutputHelper o;
	public ShopTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore()
	{
		SceneBuilder s = TestWorld.Start(isTest: true);
		StandIn.Run(1);
		EventUI ev = s.gameUIMgr.eventUI;
		o.WriteLine("shopbtn active " + ev.ShopButton.gameObject.activeInHierarchy + " errs " + StandIn.ErrorCount);
		UIShopPanel p = s.gameUIMgr.uiShopPanel;
		o.WriteLine("panel active " + p.gameObject.activeInHierarchy + " bonus " + p.BonusItemList.Count + " dia " + p.DiamondItemList.Count + " boost " + p.BoostItemList.Count);
		ev.ShopButton.onClick.Invoke();
		StandIn.Run(1);
		o.WriteLine("errs " + StandIn.ErrorCount + " bonus " + p.BonusItemList.Count);
		for (int i = 0; i < Config.BonusInfo.Count; i++) o.WriteLine("bonus " + i + " " + Config.BonusInfo[i].CostType + " " + Config.BonusInfo[i].Cost);
		foreach (var w in Config.BonusWeightInfo) o.WriteLine("w " + w.Type + " " + w.AcquireCount);
		Config.CurrentDiamond = 1000;
		var it = p.BonusItemList[1];
		it.transform.Find("Button").GetComponent<Button>().onClick.Invoke();
		StandIn.Run(2);
		o.WriteLine("dia " + Config.CurrentDiamond + " profit " + Config.CurrentProfit + " gold " + s.gameMgr.gold + " errs " + StandIn.ErrorCount);
	}
}
