// Empty test script base (B and C derive from it).
using UnityEngine;

public class TestCase : MonoBehaviour {
}
