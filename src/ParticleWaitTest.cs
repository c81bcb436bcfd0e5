using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// This is an example from the the documentation (PDF)
///
/// Repeatedly spawns a particle system prefab from a pool at the prefab's own
/// position and rotation, waiting for the emitter to die before spawning again,
/// and shows despawning with a delay.
/// </summary>
public class ParticleWaitTest : MonoBehaviour
{
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;

	private IEnumerator Start()
	{
	    // Looked up once, so a pool named particlesPoolName must exist by the time Start runs.
	    SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];

		ParticleSystem prefab = particleSystemPrefab;
		// Read from the prefab only once, so every spawn in the loop uses this same position and
		// rotation.
		Vector3 prefabXform = particleSystemPrefab.transform.position;
		Quaternion prefabRot = particleSystemPrefab.transform.rotation;

		// The while / delay / spawn loop
		while (true)
		{
			// A cycle lasts spawnInterval, plus the emitter's life rounded up to 3 s checks, plus
			// 2 s. With 0.25 and a 1 s emitter that is 0.25 + 3 + 2 = 5.25 s.
			yield return new WaitForSeconds(spawnInterval);
			ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);

			// If we wait for the emitter to despawn, we'll spawn
			// again at the same delay + particle length.
			while (emitter.IsAlive(true))
			{
				// WaitForSeconds can be any value. Illustrated here is an abitrary
				// 3 seconds delay between checks of whether the emitter is still alive.

				yield return new WaitForSeconds(3);
			}


			// Spawn from the pool
			ParticleSystem inst = particlesPool.Spawn(prefab, prefabXform, prefabRot);

			// Despawn normally after a 2s delay
			particlesPool.Despawn(inst.transform, 2);

			// This spawn will interrupt the emitter because we aren't waiting
			// for the previous emitter to despawn.
			yield return new WaitForSeconds(2);

			particlesPool.Spawn(prefab, prefabXform, prefabRot);
		}
	}
}
