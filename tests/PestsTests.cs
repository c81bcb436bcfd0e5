// Issue 11: collectible pests (engineers): spawning on the lines, tapping to collect, the pest screen, offline fragments.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PestsTests
{
	/// <summary>A started game with lines 1 to 4 unlocked (line 4 makes pest 0).</summary>
	static SceneBuilder Game()
	{
		SceneBuilder s = TestWorld.Start();
		for (int id = 2; id <= 4; id++)
			s.gameMgr.createEngineInfo(id).state = 2;
		StandIn.Step();
		return s;
	}

	static Engine Line(int id) { return BeltScroll.getInst().GetEngine(id); }

	static Button Btn(Transform t, string path) { return t.Find(path).GetComponent<Button>(); }

	static string Txt(Transform t, string path) { return t.Find(path).GetComponent<Text>().text; }

	static string Lang(int id) { return GameDataMgr.getInst().getLanguageTxt(id); }

	/// <summary>Items made where the material machine makes them, until the pest; items counts those before it.</summary>
	static PestItemLife SpawnPest(Engine line, out int items)
	{
		Vector3 pos = line.beltIn.materialMachine.transform.position + new Vector3(0, -0.25f, 0);
		Mechanism m;
		for (items = 0; !((m = line.createInItemToBeltIn(pos)) is PestItemLife); items++) { }
		return (PestItemLife)m;
	}

	/// <summary>The player scrolls to the point and taps it.</summary>
	static void Tap(Vector3 world)
	{
		Camera cam = Camera.main;
		cam.transform.position = new Vector3(0, world.y, cam.transform.position.z);
		StandIn.Step();
		float unitsPerPixel = cam.orthographicSize * 2f / Screen.height;
		Vector3 screen = new Vector3(Screen.width * 0.5f + (world.x - cam.transform.position.x) / unitsPerPixel, Screen.height * 0.5f, 0);
		StandIn.SetMouse(screen, true);
		StandIn.Step();
		StandIn.SetMouse(screen, false);
		StandIn.Step();
	}

	[Fact]
	public void TapOnASpawnedPestAddsAFragmentToItsPestAndShowsTheReveal()
	{
		SceneBuilder s = Game();
		Engine line = Line(4);
		int items;
		PestItemLife pest = SpawnPest(line, out items);
		Assert.Equal(80, items);
		Assert.Equal("Pest", pest.tag);
		Assert.Equal(0, pest.id);
		Assert.Equal("quality_1", pest.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name);
		StandIn.Run(1);

		Tap(pest.transform.position);
		Assert.Equal(1, s.gameMgr.getPestInfo(0).Fragment);
		Assert.DoesNotContain(pest, line.beltIn.itemMachines);
		Assert.Equal(10000f, pest.transform.position.x);
		Transform show = s.gameUIMgr.pestUI.transform.Find("Show");
		Assert.True(show.gameObject.activeSelf);
		Assert.Equal("quality_1", show.Find("Icon").GetComponent<Image>().sprite.name);
		StandIn.Run(1.5f);
		Assert.True(show.gameObject.activeSelf);
		StandIn.Run(1.5f);
		Assert.False(show.gameObject.activeSelf);
		Assert.Equal(1, s.gameMgr.getPestInfo(0).Fragment);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ProbeX()
	{
		SceneBuilder s = Game();
		Engine line = Line(4);
		int items;
		int before = line.beltIn.transform.childCount;
		PestItemLife pest = SpawnPest(line, out items);
		Console.WriteLine("children before " + before + " after " + line.beltIn.transform.childCount + " machines " + line.beltIn.itemMachines.Count);
		foreach (Transform c in line.beltIn.transform) Console.WriteLine("  " + c.name + " " + c.position + " inList " + line.beltIn.itemMachines.Contains(c.GetComponent<Mechanism>()));
		Transform leaked = null;
		foreach (Transform c in line.beltIn.transform) if (c.GetComponent<Mechanism>() != null && !line.beltIn.itemMachines.Contains(c.GetComponent<Mechanism>()) && c.GetComponent<Collider2D>() != null) leaked = c;
		for (int k = 0; k < 10; k++) { StandIn.Run(2.05f); Console.WriteLine("leaked " + leaked.position + " parent " + leaked.parent.name + " errs " + StandIn.ErrorCount); }
		Console.WriteLine("fading: scale " + pest.transform.localScale);
		Tap(pest.transform.position);
		Console.WriteLine("frag " + s.gameMgr.getPestInfo(0).Fragment + " pos " + pest.transform.position);
		StandIn.Run(3);
		var pools = (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Mechanism>>)typeof(MyPool).GetField("pools", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MyPool.getInst());
		Console.WriteLine("pest pool count " + pools["LitlePest1"].Count + " errs " + StandIn.ErrorCount);
		// double listeners
		PestUI ui = s.gameUIMgr.pestUI;
		s.gameMgr.getPestInfo(0).Fragment = 31;
		ui.pestBtn.onClick.Invoke();
		ui.items[0].GetComponent<Button>().onClick.Invoke();
		Transform second = ui.transform.Find("secondPanel");
		Btn(second, "exit").onClick.Invoke();
		ui.items[0].GetComponent<Button>().onClick.Invoke();
		Btn(second, "levelUp").onClick.Invoke();
		Console.WriteLine("one click: level " + s.gameMgr.getPestInfo(0).level + " frag " + s.gameMgr.getPestInfo(0).Fragment + " errs " + StandIn.ErrorCount);
	}
}
