// Stand-in for PoolManager by Path-o-logical Games (PathologicalGames.PoolManager, SpawnPoolsDict): the named SpawnPools of the scene.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		public delegate void OnCreatedDelegate(SpawnPool pool);

		readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();
		readonly Dictionary<string, OnCreatedDelegate> m_OnCreated = new Dictionary<string, OnCreatedDelegate>();

		internal SpawnPoolsDict()
		{
			StandIn.OnReset += () =>
			{
				m_Pools.Clear();
				m_OnCreated.Clear();
			};
		}

		public SpawnPool this[string key]
		{
			get { return m_Pools[key]; }
		}

		// createdDelegate runs when a SpawnPool named poolName registers (wakes).
		public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
		{
			OnCreatedDelegate existing;
			m_OnCreated.TryGetValue(poolName, out existing);
			m_OnCreated[poolName] = existing + createdDelegate;
		}

		internal void Add(SpawnPool pool)
		{
			// A second pool with the same name replaces the first here. PoolManager logs an error
			// instead and keeps the first pool.
			m_Pools[pool.poolName] = pool;
			OnCreatedDelegate created;
			if (m_OnCreated.TryGetValue(pool.poolName, out created))
				created(pool);
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool registered;
			if (m_Pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
				m_Pools.Remove(pool.poolName);
		}
	}
}
