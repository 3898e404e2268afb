// Stands in for Path-o-logical Games' PoolManager (namespace PathologicalGames): PoolManager.Pools
// holds the SpawnPools by name; asking for a name that has none throws KeyNotFoundException (the
// game's callers expect that). A pool is made by putting a SpawnPool on an object (its poolName, or
// the object's name without a trailing "Pool", registers it on Awake), or with
// PoolManager.Pools.Create(name), which makes the object "<name>Pool".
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
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (poolName != null && pools.TryGetValue(poolName, out pool) && pool != null)
					return pool;
				throw new KeyNotFoundException("PoolManager: there is no pool named '" + poolName + "'");
			}
		}

		public bool ContainsKey(string poolName)
		{
			SpawnPool pool;
			return poolName != null && pools.TryGetValue(poolName, out pool) && pool != null;
		}

		/// <summary>Makes a pool: a new object named poolName + "Pool" carrying a SpawnPool.</summary>
		public SpawnPool Create(string poolName)
		{
			var go = new GameObject(poolName + "Pool");
			var pool = go.AddComponent<SpawnPool>();
			if (pool.poolName != poolName)
			{
				Remove(pool);
				pool.poolName = poolName;
				Add(pool);
			}
			return pool;
		}

		public void Add(SpawnPool pool)
		{
			if (ContainsKey(pool.poolName) && pools[pool.poolName] != pool)
				Debug.LogError("PoolManager: a pool named '" + pool.poolName + "' already exists; the new one replaces it");
			pools[pool.poolName] = pool;
		}

		public bool Remove(SpawnPool pool)
		{
			SpawnPool found;
			if (pool != null && pool.poolName != null && pools.TryGetValue(pool.poolName, out found) && ReferenceEquals(found, pool))
				return pools.Remove(pool.poolName);
			return false;
		}
	}
}
