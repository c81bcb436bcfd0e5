using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class EventsTests
{
	readonly ITestOutputHelper o;
	public EventsTests(ITestOutputHelper o) { this.o = o; }

	static Button Btn(Component root, string path) { return root.transform.Find(path).GetComponent<Button>(); }

	void Grant(SceneBuilder s, gameEventType t, string button = "ADSButton")
	{
		s.beltScroll.curWaitEventType = t;
		s.beltScroll.getSpecialItem().GetComponent<BeltItemEvent>().sell();
		StandIn.Step();
		Btn(s.gameUIMgr.eventUI, "eventBtn").onClick.Invoke();
		StandIn.Step();
		Btn(s.gameUIMgr.uiTipPanel, "PanelInfo/ADSAndDiamondButton/" + button).onClick.Invoke();
		StandIn.Step();
	}

	[Fact]
	public void ExploreVirus()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		EventUI ev = s.gameUIMgr.eventUI;
		Engine e1 = s.beltScroll.GetEngine(1);
		Belt belt = e1.beltIn.transform.Find("belt").GetComponent<Belt>();
		o.WriteLine("mat " + belt.GetComponent<Renderer>().material + " " + belt.accelerateMaterial);
		Grant(s, gameEventType.virusAccelerate);
		o.WriteLine("errs " + StandIn.ErrorCount + " vel in " + e1.beltIn.velocity + " out " + e1.beltOut.velocity + " mat " + belt.GetComponent<Renderer>().material.name);
		BuffItem bi = ev.eventBuffTrLst.GetComponentInChildren<BuffItem>();
		o.WriteLine("bi " + bi.info.times + " txt " + bi.transform.Find("timeTxt").GetComponent<Text>().text);
		bi.info.times = 2;
		StandIn.Run(3);
		o.WriteLine("errs " + StandIn.ErrorCount + " vel in " + e1.beltIn.velocity + " out " + e1.beltOut.velocity + " mat " + belt.GetComponent<Renderer>().material.name + " buffs " + s.gameMgr.buffLst.Count + " items " + ev.eventBuffTrLst.GetComponentsInChildren<BuffItem>().Length);
	}

	[Fact]
	public void ExploreSuper()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		Engine e1 = s.beltScroll.GetEngine(1);
		e1.sellItem(); BigInteger g0 = s.gameMgr.gold;
		o.WriteLine("gold after sale " + g0 + " sellScale " + e1.sellScale + " cm " + e1.beltIn.materialMachine.createCountMinute);
		Grant(s, gameEventType.superAccelerate);
		var bloom = s.mainCamera.GetComponent<BloomEffect>();
		o.WriteLine("errs " + StandIn.ErrorCount + " sellScale " + e1.sellScale + " cm " + e1.beltIn.materialMachine.createCountMinute + " bloom " + bloom.enabled + " vel " + e1.beltIn.velocity);
		e1.sellItem();
		o.WriteLine("gold " + s.gameMgr.gold);
		StandIn.Run(41);
		o.WriteLine("errs " + StandIn.ErrorCount + " sellScale " + e1.sellScale + " cm " + e1.beltIn.materialMachine.createCountMinute + " bloom " + bloom.enabled + " vel " + e1.beltIn.velocity);
	}

	[Fact]
	public void ExploreDashboard()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(2);
		EventUI ev = s.gameUIMgr.eventUI;
		o.WriteLine("dashbtn " + ev.dasgboardButton.gameObject.activeSelf + " inguide " + Config.isInGuide);
		ev.dasgboardButton.onClick.Invoke();
		StandIn.Step();
		Dashboard d = s.gameUIMgr.uidashboard;
		o.WriteLine("dash active " + d.gameObject.activeInHierarchy + " errs " + StandIn.ErrorCount);
		Config.CurrentDiamond = 3;
		Btn(d, "Panel/DiamondButton").onClick.Invoke();
		o.WriteLine("few: mult " + Config.dashboardInfo.multiple + " dur " + Config.dashboardInfo.duration + " dia " + Config.CurrentDiamond + " noEnough " + s.gameUIMgr.noEnoughTup.transform.localPosition);
		Config.CurrentDiamond = 12;
		Btn(d, "Panel/DiamondButton").onClick.Invoke();
		StandIn.Run(1.2f);
		o.WriteLine("mult " + Config.dashboardInfo.multiple + " dur " + Config.dashboardInfo.duration + " lvl " + Config.dashboardInfo.mlevel + " dia " + Config.CurrentDiamond + " time " + s.gameUIMgr.dashboardTimeString + " content " + d.transform.Find("Panel/ContentText").GetComponent<Text>().text + " needle " + d.transform.Find("Panel/NeedleParent").localEulerAngles + " timeText " + d.transform.Find("Panel/TimeText").GetComponent<Text>().text);
		Engine e1 = s.beltScroll.GetEngine(1);
		BigInteger g0 = s.gameMgr.gold; e1.sellItem(); o.WriteLine("sale " + (s.gameMgr.gold - g0) + " price " + e1.sellPrice);
		Btn(d, "Panel/Button").onClick.Invoke();
		StandIn.Run(1);
		o.WriteLine("ads: mult " + Config.dashboardInfo.multiple + " dur " + Config.dashboardInfo.duration + " lvl " + Config.dashboardInfo.mlevel + " time " + s.gameUIMgr.dashboardTimeString + " errs " + StandIn.ErrorCount);
		o.WriteLine("evui win2 " + ev.transform.Find("Dashboard/Window2").gameObject.activeSelf + " txt " + ev.transform.Find("Dashboard/Window2/Text").GetComponent<Text>().text + " " + ev.transform.Find("Dashboard/Window2/status0/Text").GetComponent<Text>().text);
		Btn(d, "Panel/CloseButton").onClick.Invoke();
		StandIn.Run(1);
		o.WriteLine("closed " + d.gameObject.activeSelf + " errs " + StandIn.ErrorCount);
		Config.dashboardInfo.duration = 2;
		StandIn.Run(3);
		o.WriteLine("end mult " + Config.dashboardInfo.multiple + " dur " + Config.dashboardInfo.duration + " win1 " + ev.transform.Find("Dashboard/Window1").gameObject.activeSelf);
	}
}
