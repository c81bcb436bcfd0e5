using UnityEngine;
using System.Collections;

using PathologicalGames;

/// <summary>
/// This is an example from the the documentation (PDF)
///
/// This really simple script spawns a particle prefab repeatedly
/// at this object's position through PoolManager.
///
/// See ReallySimpleAudioSpawner for audio.
/// </summary>
public class ReallySimpleParticleSpawner : MonoBehaviour
{
	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1;

	// Start the spawn Coroutine
	private void Start()
	{
		StartCoroutine(ParticleSpawner());
	}

	/// <summary>
	/// Uses this object's current position on each pass, so moving it moves later spawns. The pool
	/// named poolName must exist by the first spawn.
	/// </summary>
	IEnumerator ParticleSpawner()
	{
		while (true)
		{
			// use PoolManager instead of a field reference to the SpawnPool
			PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);

			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
