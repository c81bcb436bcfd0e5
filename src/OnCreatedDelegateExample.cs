using UnityEngine;
using PathologicalGames;

/// <summary>
/// This is an example from the the documentation (PDF)
///
/// Registers a delegate that PoolManager calls once the named SpawnPool
/// has been created, so code can work with a pool without holding a
/// serialized reference to it. It's an alternative to BroadcastMessage.
/// </summary>
public class OnCreatedDelegateExample : MonoBehaviour
{
	public string poolName = "Shapes";

	private void Awake()
	{
		// PoolManager calls RunMe with the pool once a pool named exactly poolName has been
		// created.
		PoolManager.Pools.AddOnCreatedDelegate(poolName, RunMe);
	}

	public void RunMe(SpawnPool pool)
	{
		Debug.Log("OnCreatedDelegateExample RunMe ran for pool " + pool.poolName);
	}
}
