using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TouchTests
{
	readonly ITestOutputHelper o;
	public TouchTests(ITestOutputHelper o) { this.o = o; }

	static void Mouse(float x, float y, bool down) { StandIn.SetMouse(new Vector3(x, y, 0), down); StandIn.Step(); }

	[Fact]
	public void Scratch()
	{
		SceneBuilder s = TestWorld.Start();
		StandIn.Run(1);
		Transform cam = s.mainCamera.transform;
		o.WriteLine("cam " + cam.position + " min " + s.scrollMove.dragMinY + " max " + s.scrollMove.dragMaxY);
		Engine e1 = BeltScroll.getInst().GetEngine(1);
		o.WriteLine("e1 " + e1.transform.position + " out v " + e1.beltOut.velocity + " in v " + e1.beltIn.velocity);
		Mouse(360, 640, true);
		for (int i = 1; i <= 10; i++) { Mouse(360, 640 - 30 * i, true); o.WriteLine("drag cam " + cam.position.y); }
		Mouse(360, 340, false);
		for (int i = 0; i < 10; i++) { StandIn.Step(); o.WriteLine("inertia cam " + cam.position.y); }
		Mouse(360, 340, true);
		for (int i = 1; i <= 10; i++) { Mouse(360, 340 + 60 * i, true); o.WriteLine("drag up cam " + cam.position.y); }
		Mouse(360, 940, false);
		for (int i = 0; i < 20; i++) { StandIn.Step(); o.WriteLine("after cam " + cam.position.y); }
		// swipe
		Mouse(300, 440, true);
		for (int i = 1; i <= 5; i++) { Mouse(300 + 10 * i, 440, true); o.WriteLine("swipe out v " + e1.beltOut.velocity + " in " + e1.beltIn.velocity); }
		Mouse(350, 440, false);
		for (int i = 0; i < 45; i+=5) { StandIn.Run(0.25f); o.WriteLine("release out v " + e1.beltOut.velocity + " items " + e1.beltIn.itemMachines.Count); }
		o.WriteLine("errors " + StandIn.ErrorCount);
	}
}
