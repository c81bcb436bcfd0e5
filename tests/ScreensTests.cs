using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class ScreensTests
{
	[Fact]
	public void Explore()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		SubscriptionUI sub = scene.gameUIMgr.subscriptionUI;
		System.Console.WriteLine("open active " + sub.openBtn.gameObject.activeSelf + " vip " + sub.vipBtn.gameObject.activeSelf + " banner " + SimpleADS.AdService.BannerShowing);
		sub.openBtn.GetComponent<Button>().onClick.Invoke();
		StandIn.Step();
		SubscriptionPanel panel = sub.GetComponentsInChildren<SubscriptionPanel>().FirstOrDefault();
		System.Console.WriteLine("panel " + panel + " windows " + scene.gameUIMgr.openWindowCount + " removed " + SimpleADS.AdService.AdsRemoved);
		panel.buyBtn.onClick.Invoke();
		StandIn.Step();
		System.Console.WriteLine("after unpaid: sub " + scene.gameMgr.subscriptionState + " panelActive " + sub.subscriptionPanelActive());
		StoreStandIn.PayNext = true;
		panel.buyBtn.onClick.Invoke();
		StandIn.Step();
		System.Console.WriteLine("after paid: sub " + scene.gameMgr.subscriptionState + " panelActive " + sub.subscriptionPanelActive() + " vip " + sub.vipBtn.gameObject.activeSelf + " removed " + SimpleADS.AdService.AdsRemoved+ " windows " + scene.gameUIMgr.openWindowCount);
		sub.vipBtn.GetComponent<Button>().onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("vip: super " + scene.gameMgr.superAccelerateNum + " vipBtn " + sub.vipBtn.gameObject.activeSelf + " isSuper " + Camera.main.GetComponent<RadialBlurEffect2>().enabled);
		StandIn.Run(61);
		System.Console.WriteLine("vip after 61: isSuper " + Camera.main.GetComponent<RadialBlurEffect2>().enabled);
		System.Console.WriteLine("errors " + StandIn.ErrorCount);
	}

	[Fact]
	public void ExploreGuide()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		Guide guide = scene.gameUIMgr.guide;
		GameMgr gm = scene.gameMgr;
		System.Console.WriteLine("G0 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " gold " + gm.gold);
		Engine e1 = scene.beltScroll.GetComponentsInChildren<Engine>().First(e => e.id == 1);
		e1.sellItem();
		StandIn.Run(1);
		System.Console.WriteLine("G1 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " gold " + gm.gold);
		for (int k = 0; k < 20 && !guide.isGuiding(); k++) { e1.sellItem(); StandIn.Run(0.5f); }
		System.Console.WriteLine("G1b idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " gold " + gm.gold);
		e1.engineUI.beltUpBtn.onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("G2 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " windows " + scene.gameUIMgr.openWindowCount);
		Transform bg = scene.gameUIMgr.beltLevelUpUI.transform.Find("bg");
		bg.Find("upButton").GetComponent<Button>().onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("G6 idx " + gm.guideIndex + " guiding " + guide.isGuiding());
		bg.Find("closeButton").GetComponent<Button>().onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("G7 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " windows " + scene.gameUIMgr.openWindowCount+ " level " + gm.level);
		gm.addGold(gm.needExp);
		StandIn.Run(1);
		System.Console.WriteLine("G3pre idx " + gm.guideIndex + " guiding " + guide.isGuiding());
		scene.gameUIMgr.uiTopPanel.upBtn.onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("G3 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " windows " + scene.gameUIMgr.openWindowCount + " level " + gm.level);
		while (gm.level < 5) { gm.addGold(gm.needExp); StandIn.Run(0.5f); scene.gameUIMgr.uiTopPanel.upBtn.onClick.Invoke(); StandIn.Run(0.5f); }
		System.Console.WriteLine("L5 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " windows " + scene.gameUIMgr.openWindowCount + " level " + gm.level);
		BeltUnLockUI unlock = scene.beltScroll.GetComponentsInChildren<BeltUnLockUI>(true).FirstOrDefault(u => u.beltId == 2);
		System.Console.WriteLine("unlock " + unlock);
		Engine e2 = scene.beltScroll.GetComponentsInChildren<Engine>(true).First(e => e.id == 2);
		System.Console.WriteLine("e2 " + e2.transform.parent + " ui " + e2.engineUI.transform.parent + " info " + gm.getEngineInfo(2) + " state " + gm.getEngineInfo(2)?.state);
		foreach (Transform c in e2.engineUI.transform) System.Console.WriteLine(" ch " + c.name);
		foreach (var c in scene.gameUIMgr.GetComponentsInChildren<Transform>(true)) if (c.name.Contains("Clone") && !c.name.StartsWith("Pest")) System.Console.WriteLine(" clone " + c.name + " active " + c.gameObject.activeInHierarchy);
		gm.addGold(1000);
		unlock.transform.Find("moneyBtn").GetComponent<Button>().onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("G4 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " windows " + scene.gameUIMgr.openWindowCount + " level " + gm.level);
		StandIn.Run(16);
		Button eventBtn = scene.gameUIMgr.eventUI.transform.Find("eventBtn").GetComponent<Button>();
		System.Console.WriteLine("G5pre idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " eventBtn " + eventBtn.gameObject.activeSelf);
		eventBtn.onClick.Invoke();
		StandIn.Run(1);
		System.Console.WriteLine("G5 idx " + gm.guideIndex + " guiding " + guide.isGuiding() + " unlockBottom " + gm.unlockBottomBuffEventBtn);
		System.Console.WriteLine("errors " + StandIn.ErrorCount);
	}
}
