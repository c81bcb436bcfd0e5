using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests
{
	static void LevelUp(SceneBuilder s)
	{
		GameMgr g = GameMgr.getInst();
		g.addGold(g.needExp);
		StandIn.Run(0.3f);
		TopPanelUI top = s.gameUIMgr.uiTopPanel;
		Console.WriteLine("bar " + top.bar.fillAmount + " upBtn interactable " + top.upBtn.interactable + " active " + top.upBtn.gameObject.activeInHierarchy);
		BigInteger before = g.gold;
		top.upBtn.onClick.Invoke();
		Transform tip = s.gameUIMgr.tipUI.transform.Find("tip");
		Console.WriteLine("level " + g.level + " tip active " + s.gameUIMgr.tipUI.gameObject.activeSelf + " earn " + tip.Find("sureButton/earnbg/earnTxt").GetComponent<Text>().text + " offline15 " + g.getOffLineGold(15) + " offline30 " + g.getOffLineGold(30));
		tip.Find("sureButton").GetComponent<Button>().onClick.Invoke();
		StandIn.Run(0.3f);
		Console.WriteLine("gold +" + (g.gold - before) + " tip active " + s.gameUIMgr.tipUI.gameObject.activeSelf + " needExp " + g.needExp + " errors " + StandIn.ErrorCount);
	}

	[Fact]
	public void ExploreRebirth()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(1);
		GameMgr g = GameMgr.getInst();
		for (int i = 0; i < 9; i++) LevelUp(s);
		for (int id = 2; id <= 3; id++)
		{
			BeltUnLockUI u = s.beltScroll.GetEngine(id).engineUI.GetComponentsInChildren<BeltUnLockUI>()[0];
			u.transform.Find("moneyBtn").GetComponent<Button>().onClick.Invoke();
			StandIn.Run(0.1f);
		}
		Console.WriteLine("max " + g.maxUnlockEngineID + " level " + g.level);
		Engine e1 = s.beltScroll.GetEngine(1);
		e1.getInfo().lv = 99;
		g.gold = 100000;
		e1.engineUI.beltUpBtn.onClick.Invoke();
		BeltLevelUpUI ui = s.gameUIMgr.beltLevelUpUI;
		Transform bg = ui.transform.Find("bg");
		Console.WriteLine("price " + bg.Find("upButton/goldText").GetComponent<Text>().text + " more " + bg.Find("upButtonMore/goldText").GetComponent<Text>().text + " " + bg.Find("upButtonMore/Text (1)").GetComponent<Text>().text + " errors " + StandIn.ErrorCount);
		bg.Find("upButton").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine("lv " + e1.getInfo().lv + " active " + ui.gameObject.activeSelf + " errors " + StandIn.ErrorCount);
		StandIn.Run(1);
		e1.engineUI.beltUpBtn.onClick.Invoke();
		StandIn.Run(1.1f);
		Console.WriteLine("rebirthBG " + bg.Find("rebirthBG").gameObject.activeSelf + " btn " + bg.Find("rebirthBG/rebirthButton").GetComponent<Button>().interactable + " up " + bg.Find("upButton").gameObject.activeSelf + " cannot " + bg.Find("canNotRebirthTip").gameObject.activeSelf + " errors " + StandIn.ErrorCount);
		BigInteger p0 = e1.sellPrice;
		bg.Find("rebirthBG/rebirthButton").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine("after rebirth lv " + e1.getInfo().lv + " rebirth " + e1.getInfo().rebirthLv + " scale " + g.globalSellScale + " sell " + p0 + "->" + e1.sellPrice + " active " + ui.gameObject.activeSelf + " errors " + StandIn.ErrorCount);
		StandIn.Run(1.1f);
		bg.Find("closeButton").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine("closed " + ui.gameObject.activeSelf);
		StandIn.Run(1);
		Console.WriteLine("errors " + StandIn.ErrorCount);
	}

	[Fact]
	public void Explore()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(1);
		GameMgr g = GameMgr.getInst();
		for (int i = 0; i < 10; i++) LevelUp(s);
		for (int i = 0; i < 3; i++) LevelUp(s);
		Engine e2 = s.beltScroll.GetEngine(2);
		BeltUnLockUI u2 = e2.engineUI.GetComponentsInChildren<BeltUnLockUI>()[0];
		Console.WriteLine("level " + g.level + " u2 " + (u2 != null) + " money " + u2.transform.Find("moneyBtn").GetComponent<Button>().interactable);
		u2.transform.Find("moneyBtn").GetComponent<Button>().onClick.Invoke();
		StandIn.Run(0.1f);
		Console.WriteLine("state " + e2.getInfo().state + " max " + g.maxUnlockEngineID + " effects " + s.gameUIMgr.GetComponentsInChildren<OpenNewBeltEffectUI>().Length + " sell " + e2.sellPrice + " upBtnTr " + e2.engineUI.upBtnTr.gameObject.activeSelf);
		Engine e3 = s.beltScroll.GetEngine(3);
		Console.WriteLine("line3 info " + (e3.getInfo() == null ? "null" : e3.getInfo().state.ToString()) + " ui " + e3.engineUI.GetComponentsInChildren<BeltUnLockUI>().Length);
		BigInteger gold0 = g.gold;
		StandIn.Run(30);
		Console.WriteLine("gold after 30s: " + gold0 + " -> " + g.gold + " sold2 " + e2.sellCount + " sold1 " + s.beltScroll.GetEngine(1).sellCount);
		// ads unlock of line 3
		BeltUnLockUI u3 = e3.engineUI.GetComponentsInChildren<BeltUnLockUI>()[0];
		Button ads = u3.transform.Find("adsBtn").GetComponent<Button>();
		Console.WriteLine("ads active " + ads.gameObject.activeSelf + " inter " + ads.interactable + " txt " + ads.transform.Find("Text").GetComponent<Text>().text);
		ads.onClick.Invoke();
		StandIn.Run(0.6f);
		Console.WriteLine("after 1 ad: state " + e3.getInfo().state + " adsNum " + e3.getInfo().unlockAdsNum + " txt " + ads.transform.Find("Text").GetComponent<Text>().text);
		ads.onClick.Invoke();
		StandIn.Run(0.6f);
		Console.WriteLine("after 2 ads: state " + e3.getInfo().state + " adsNum " + e3.getInfo().unlockAdsNum + " max " + g.maxUnlockEngineID);
		// ad upgrade of line 2
		e2.engineUI.adsUpBtn.onClick.Invoke();
		UITipPanel tp = s.gameUIMgr.uiTipPanel;
		Console.WriteLine("tip pos " + tp.transform.localPosition + " lv2 " + e2.getInfo().lv);
		tp.transform.Find("PanelInfo/ADSAndDiamondButton/ADSButton").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine("after ad: lv2 " + e2.getInfo().lv + " tip pos " + tp.transform.localPosition);
		Config.CurrentDiamond = 4;
		e2.engineUI.adsUpBtn.onClick.Invoke();
		tp.transform.Find("PanelInfo/ADSAndDiamondButton/DiamondButton").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine("after diamond(4): lv2 " + e2.getInfo().lv + " noEnough pos " + s.gameUIMgr.noEnoughTup.transform.localPosition);
		Config.CurrentDiamond = 5;
		tp.transform.Find("PanelInfo/ADSAndDiamondButton/DiamondButton").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine("after diamond(5): lv2 " + e2.getInfo().lv + " dia " + Config.CurrentDiamond);
		StandIn.Run(1);
		Console.WriteLine("errors " + StandIn.ErrorCount);
	}
}
