// Stand-in for PoolManager by Path-o-logical Games (PathologicalGames.SpawnPool, PrefabPool): spawns reuse despawned instances kept under the pool's transform.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

		readonly List<PrefabPool> m_PrefabPools = new List<PrefabPool>();
		readonly Dictionary<string, Transform> m_PrefabsByName = new Dictionary<string, Transform>();

		void Awake()
		{
			foreach (PrefabPool prefabPool in _perPrefabPoolOptions)
				CreatePrefabPool(prefabPool);
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (m_PrefabPools.Contains(prefabPool))
				return;
			m_PrefabPools.Add(prefabPool);
			m_PrefabsByName[prefabPool.prefab.name] = prefabPool.prefab;
		}

		public Transform Spawn(string prefabName)
		{
			return Spawn(m_PrefabsByName[prefabName], Vector3.zero, Quaternion.identity, null);
		}

		public T Spawn<T>(T prefab, Vector3 pos, Quaternion rot) where T : Component
		{
			return Spawn(prefab.transform, pos, rot, null).GetComponent<T>();
		}

		// As PoolManager does for particles: the instance goes back to the pool once its particles are dead.
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
		{
			ParticleSystem emitter = Spawn(prefab.transform, pos, rot, null).GetComponent<ParticleSystem>();
			StartCoroutine(ListenForEmitDeath(emitter));
			return emitter;
		}

		// As PoolManager does for audio: the source plays and goes back to the pool once it stops.
		public AudioSource Spawn(AudioSource prefab)
		{
			return Spawn(prefab, Vector3.zero, Quaternion.identity);
		}

		public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
		{
			AudioSource source = Spawn(prefab.transform, pos, rot, null).GetComponent<AudioSource>();
			source.Play();
			StartCoroutine(ListenForAudioStop(source));
			return source;
		}

		// An instance despawned (deactivated) meanwhile is left alone.
		IEnumerator ListenForEmitDeath(ParticleSystem emitter)
		{
			yield return new WaitForSeconds(0.25f);
			GameObject go = emitter.gameObject;
			while (emitter.IsAlive(true) && go.activeInHierarchy)
				yield return null;
			if (go.activeInHierarchy)
			{
				Despawn(emitter.transform);
				emitter.Clear();
			}
		}

		IEnumerator ListenForAudioStop(AudioSource source)
		{
			yield return null;
			GameObject go = source.gameObject;
			while (source.isPlaying && go.activeInHierarchy)
				yield return null;
			if (go.activeInHierarchy)
				Despawn(source.transform);
			else
				source.Stop();
		}

		// Takes a despawned instance of the prefab, or makes a new one; it ends up active, at pos/rot,
		// under parent (or the pool's transform), and gets OnSpawned(this) on it and its children.
		Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			PrefabPool prefabPool = m_PrefabPools.Find(p => p.prefab == prefab);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab);
				CreatePrefabPool(prefabPool);
			}
			Transform inst;
			if (prefabPool.despawned.Count > 0)
			{
				inst = prefabPool.despawned[0];
				prefabPool.despawned.RemoveAt(0);
				inst.position = pos;
				inst.rotation = rot;
				inst.gameObject.SetActive(true);
			}
			else
			{
				inst = Instantiate(prefab, pos, rot);
			}
			inst.SetParent(parent != null ? parent : transform, true);
			prefabPool.spawned.Add(inst);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		// Sends OnDespawned(this), deactivates the instance and keeps it under the pool for reuse.
		public void Despawn(Transform instance)
		{
			PrefabPool prefabPool = m_PrefabPools.Find(p => p.spawned.Contains(instance));
			if (prefabPool == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " is not spawned here (already despawned?)");
				return;
			}
			prefabPool.spawned.Remove(instance);
			prefabPool.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform, true);
		}

		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnAfter(instance, seconds));
		}

		IEnumerator DespawnAfter(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			if (m_PrefabPools.Exists(p => p.spawned.Contains(instance)))
				Despawn(instance);
		}
	}

	public class PrefabPool
	{
		public Transform prefab;

		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		// Two PrefabPools of the same prefab are the same entry (callers check _perPrefabPoolOptions.Contains).
		public override bool Equals(object obj)
		{
			PrefabPool other = obj as PrefabPool;
			return other != null && other.prefab == prefab;
		}

		public override int GetHashCode()
		{
			return prefab == null ? 0 : prefab.GetHashCode();
		}
	}
}
