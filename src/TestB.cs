// Test script: debugPrintB logs through the overridable debugPrint.
using UnityEngine;

public class TestB : MonoBehaviour {
	public virtual void debugPrint() {
		Debug.Log("testB");
	}

	public void debugPrintB() {
		debugPrint();
	}
}
