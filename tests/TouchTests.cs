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
		StandIn.Step();
		Engine e1 = BeltScroll.getInst().GetEngine(1);
		for (int i = 0; i < 60; i++) { StandIn.Step(); if (i % 5 == 0) o.WriteLine(i + " items " + e1.beltIn.itemMachines.Count + " " + (e1.beltIn.itemMachines.Count > 0 ? e1.beltIn.itemMachines[0].transform.localPosition.ToString() : "")); }
		Mouse(300, 440, true);
		for (int i = 1; i <= 3; i++) { Mouse(300 + 10 * i * i, 440, true); o.WriteLine("swipe out v " + e1.beltOut.velocity + " in " + e1.beltIn.velocity + " items " + e1.beltIn.itemMachines.Count); }
		Mouse(350, 440, false);
		o.WriteLine("rel items " + e1.beltIn.itemMachines.Count);
		for (int i = 0; i < 20; i++) { StandIn.Step(); o.WriteLine("release out v " + e1.beltOut.velocity + " items " + e1.beltIn.itemMachines.Count + " " + (e1.beltIn.itemMachines.Count > 0 ? e1.beltIn.itemMachines[0].transform.localPosition.ToString() : "")); }
		o.WriteLine("errors " + StandIn.ErrorCount);
	}
}
