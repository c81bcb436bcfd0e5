using UnityEngine;

using PathologicalGames;


/// <summary>
/// This is an example from the the documentation (PDF)
///
/// A very simple script that shows how the BroadCastMessage system works from
/// the demo scene. It prints debug messages when the item is spawned and despawned.
/// </summary>
public class OnSpawnedExample : MonoBehaviour
{
	/// <summary>
	/// Reached by name through the pool's spawn message, so the name and SpawnPool parameter must
	/// stay as written.
	/// </summary>
	void OnSpawned(SpawnPool pool)
	{
		Debug.Log(string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.", transform.name, pool.poolName));
	}

	/// <summary>
	/// Reached by name when the instance goes back to its pool.
	/// </summary>
	void OnDespawned(SpawnPool pool)
	{
		Debug.Log(string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.", transform.name, pool.poolName));
	}
}
