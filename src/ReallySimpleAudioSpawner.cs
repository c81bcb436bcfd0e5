using UnityEngine;
using System.Collections;

using PathologicalGames;

/// <summary>
/// This is an example from the the documentation (PDF)
///
/// This really simple script spawns a prefab repeatedly with a
/// randomized pitch. It demonstrates spawning, the SpawnPool
/// component and some other basic pool methods like
/// Despawn and Stop.
///
/// See ReallySimpleParticleSpawner for particles.
/// </summary>
public class ReallySimpleAudioSpawner : MonoBehaviour
{
	public AudioSource prefab;
	public AudioSource musicPrefab;
	public float spawnInterval = 2;

	private SpawnPool pool;

	// Get our SpawnPool, start the spawn Coroutine
	private void Start()
	{
		// The SpawnPool must be on this same GameObject, because both coroutines use this field.
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());

		// The music demo is optional; leaving musicPrefab empty skips it.
		if(musicPrefab != null)
			StartCoroutine(MusicSpawner());
	}


	// Demonstrate some basic spawning and despawning behaviour in methods
	// like Despawn() and really simple stuff like Stop().
	IEnumerator MusicSpawner()
	{
		AudioSource music = pool.Spawn(musicPrefab);

		yield return new WaitForSeconds(2);
		pool.Despawn(music.transform);

		yield return new WaitForSeconds(1);
		music = pool.Spawn(musicPrefab);

		yield return new WaitForSeconds(2);
		// Stop only silences the source and leaves it spawned, unlike the Despawn call above.
		music.Stop();

		yield return new WaitForSeconds(1);
		music = pool.Spawn(musicPrefab);

		yield return new WaitForSeconds(2);
		music.Stop();
	}

	IEnumerator Spawner()
	{
		while (true)
		{
			AudioSource source;

			// Spawn with a random pitch from the SpawnPool
			source = pool.Spawn(prefab, transform.position, transform.rotation);
			// Set after each spawn so a reused source gets a fresh pitch, from 0.7 up to 1.4.
			source.pitch = Random.Range(0.7f, 1.4f);

			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
