using UnityEngine;

/// <summary>
/// Overrides debugPrint to log "testC"; Start calls debugPrintB inherited from TestB.
/// </summary>
public class TestC : TestB
{
    // Use this for initialization
    void Start ()
    {
        debugPrintB();
	}

    public override void debugPrint()
    {
        Debug.Log("testC");
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
