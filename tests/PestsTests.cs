// Issue 11: collectible pests (engineers): spawning on the lines, tapping to collect, the pest screen, offline fragments.
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PestsTests
{
	readonly ITestOutputHelper output;
	public PestsTests(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Explore()
	{
		SceneBuilder s = TestWorld.Start();
		for (int id = 2; id <= 4; id++)
			s.gameMgr.createEngineInfo(id).state = 2;
		StandIn.Step();
		Engine line = BeltScroll.getInst().GetEngine(4);
		output.WriteLine("line4 " + line.transform.position + " max " + s.gameMgr.maxUnlockEngineID + " pestBtn " + s.gameUIMgr.pestUI.pestBtn.gameObject.activeSelf);
		StandIn.Run(5);
		output.WriteLine("items on beltIn " + line.beltIn.transform.childCount + " errors " + StandIn.ErrorCount);
		Mechanism m = null;
		int n = 0;
		do { m = line.createInItemToBeltIn(line.beltIn.materialMachine.transform.position + new Vector3(0, -0.25f, 0)); n++; } while (!(m is PestItemLife));
		PestItemLife p = (PestItemLife)m;
		output.WriteLine("pest after " + n + " " + m.name + " " + m.tag + " id " + p.id + " pos " + m.transform.position + " sprite " + p.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite?.name);
		StandIn.Run(1);
		s.mainCamera.transform.position = new Vector3(0, 7, s.mainCamera.transform.position.z);
		StandIn.Step();
		Camera cam = Camera.main;
		float upp = cam.orthographicSize * 2f / Screen.height;
		Vector3 w = p.transform.position;
		Vector3 sp = new Vector3((w.x - cam.transform.position.x) / upp + Screen.width * 0.5f, (w.y - cam.transform.position.y) / upp + Screen.height * 0.5f, 0);
		output.WriteLine("screen " + Screen.width + "x" + Screen.height + " tap at " + sp + " cam " + cam.transform.position + " world " + cam.ScreenToWorldPoint(sp));
		StandIn.SetMouse(sp, true); StandIn.Step(); StandIn.SetMouse(sp, false); StandIn.Step();
		PestUI ui = s.gameUIMgr.pestUI;
		Transform show = ui.transform.Find("Show");
		output.WriteLine("frag " + s.gameMgr.getPestInfo(0).Fragment + " pest pos " + p.transform.position + " show " + show.gameObject.activeSelf + " icon " + show.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite?.name + " errs " + StandIn.ErrorCount + " cam " + cam.transform.position);
		for (int i = 0; i < 8; i++) { StandIn.Run(0.5f); output.WriteLine(i + " show " + show.gameObject.activeSelf + " pos " + show.localPosition + " scale " + show.localScale + " bg rot " + show.Find("bg").localEulerAngles + " iconscale " + show.Find("Icon").localScale); }
		foreach (string nm in new[] { "TopPanel", "bg", "FirstPanel", "secondPanel", "ThirdPanel", "Show" }) output.WriteLine(nm + " " + ui.transform.Find(nm).gameObject.activeSelf);
		ui.pestBtn.onClick.Invoke();
		StandIn.Step();
		output.WriteLine("items " + ui.items.Length + " item0 icon " + ui.items[0].Icon.gameObject.activeSelf + " exp " + ui.items[0].Experience.text + " item1 locked " + ui.items[1].unlockIcon.gameObject.activeSelf + " pos1 " + ui.items[4].transform.localPosition + " parent " + ui.items[4].transform.parent.name);
		ui.items[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Transform sec = ui.transform.Find("secondPanel");
		output.WriteLine("second " + sec.gameObject.activeSelf + " name " + sec.Find("name").GetComponent<UnityEngine.UI.Text>().text + " price " + sec.Find("price").GetComponent<UnityEngine.UI.Text>().text + " lvl " + sec.Find("level").GetComponent<UnityEngine.UI.Text>().text + " exp " + sec.Find("experience").GetComponent<UnityEngine.UI.Text>().text + " interact " + sec.Find("levelUp").GetComponent<UnityEngine.UI.Button>().interactable);
		output.WriteLine("price line4 before " + line.sellPrice + " line1 " + BeltScroll.getInst().GetEngine(1).sellPrice);
		sec.Find("levelUp").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		output.WriteLine("after lvup lvl " + s.gameMgr.getPestInfo(0).level + " frag " + s.gameMgr.getPestInfo(0).Fragment + " earn " + s.gameMgr.getPestInfo(0).earnings + " price " + sec.Find("price").GetComponent<UnityEngine.UI.Text>().text + " line4 " + line.sellPrice + " line1 " + BeltScroll.getInst().GetEngine(1).sellPrice + " errs " + StandIn.ErrorCount);
	}
}
