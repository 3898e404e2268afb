// Stands in for Path-o-logical Games' SpawnPool and PrefabPool (namespace PathologicalGames): real
// pooling. Spawn reuses a despawned instance of the prefab (or makes one with Instantiate, making a
// prefab pool for a prefab it does not know yet), puts it under the pool's object, activates it and
// broadcasts OnSpawned; Despawn broadcasts OnDespawned and deactivates it, keeping it for reuse.
// A reused instance keeps its last position and rotation.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		/// <summary>The prefab pools, by prefab name.</summary>
		public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
				poolName = name.EndsWith("Pool") && name.Length > 4 ? name.Substring(0, name.Length - 4) : name;
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (prefabPool == null || prefabPool.prefab == null)
				return;
			if (prefabPools.ContainsKey(prefabPool.prefab.name))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": a prefab pool for " + prefabPool.prefab.name + " already exists");
				return;
			}
			prefabPool.spawnPool = this;
			prefabPools[prefabPool.prefab.name] = prefabPool;
			// Preloaded instances wait despawned (inactive) under the pool.
			for (int i = prefabPool.Count; i < prefabPool.preloadAmount; i++)
			{
				Transform inst = prefabPool.MakeInstance();
				inst.gameObject.SetActive(false);
				prefabPool.despawned.Add(inst);
			}
		}

		PrefabPool FindPrefabPool(Transform prefab)
		{
			foreach (PrefabPool p in prefabPools.Values)
				if (p.prefab == prefab)
					return p;
			PrefabPool byName;
			return prefabPools.TryGetValue(prefab.name, out byName) ? byName : null;
		}

		PrefabPool FindOwner(Transform instance)
		{
			foreach (PrefabPool p in prefabPools.Values)
				if (p.spawned.Contains(instance))
					return p;
			return null;
		}

		public Transform Spawn(Transform prefab)
		{
			if (prefab == null)
				return null;
			PrefabPool pool = FindPrefabPool(prefab);
			if (pool == null)
			{
				pool = new PrefabPool(prefab);
				CreatePrefabPool(pool);
			}
			Transform inst = pool.TakeDespawned();
			if (inst == null)
			{
				if (pool.limitInstances && pool.Count >= pool.limitAmount)
				{
					Debug.LogWarning("SpawnPool " + poolName + ": limit of " + pool.limitAmount + " reached for " + prefab.name);
					return null;
				}
				inst = pool.MakeInstance();
			}
			pool.spawned.Add(inst);
			if (inst.parent != transform)
				inst.parent = transform;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && FindOwner(instance) != null;
		}

		public void Despawn(Transform instance)
		{
			PrefabPool pool = instance == null ? null : FindOwner(instance);
			if (pool == null)
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
				return;
			}
			pool.spawned.Remove(instance);
			pool.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
			if (instance.parent != transform)
				instance.parent = transform;
			instance.gameObject.SetActive(false);
		}

		public void DespawnAll()
		{
			var all = new List<Transform>();
			foreach (PrefabPool p in prefabPools.Values)
				all.AddRange(p.spawned);
			foreach (Transform t in all)
				if (t != null)
					Despawn(t);
		}

		/// <summary>Stops tracking an instance (it is neither spawned nor kept for reuse).</summary>
		public void Remove(Transform instance)
		{
			foreach (PrefabPool p in prefabPools.Values)
			{
				p.spawned.Remove(instance);
				p.despawned.Remove(instance);
			}
		}

		/// <summary>Takes an existing instance into the prefab pool named prefabName, as despawned or spawned,
		/// and (with parent) puts it under the pool.</summary>
		public void Add(Transform instance, string prefabName, bool despawn, bool parent)
		{
			PrefabPool pool;
			if (!prefabPools.TryGetValue(prefabName, out pool))
			{
				Debug.LogError("SpawnPool " + poolName + ": no prefab pool named " + prefabName);
				return;
			}
			Remove(instance);
			if (parent)
				instance.parent = transform;
			if (despawn)
			{
				pool.despawned.Add(instance);
				instance.gameObject.SetActive(false);
			}
			else
				pool.spawned.Add(instance);
		}
	}

	public class PrefabPool
	{
		public Transform prefab;
		public SpawnPool spawnPool;
		public bool preloadTime;
		public float preloadDelay;
		public int preloadAmount = 1;
		public int preloadFrames = 2;
		public bool limitInstances;
		public int limitAmount = 100;

		public readonly List<Transform> spawned = new List<Transform>();
		public readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		/// <summary>Instances alive, spawned or not.</summary>
		public int Count
		{
			get
			{
				spawned.RemoveAll(t => t == null);
				despawned.RemoveAll(t => t == null);
				return spawned.Count + despawned.Count;
			}
		}

		internal Transform TakeDespawned()
		{
			despawned.RemoveAll(t => t == null);
			if (despawned.Count == 0)
				return null;
			Transform t = despawned[0];
			despawned.RemoveAt(0);
			return t;
		}

		internal Transform MakeInstance()
		{
			var inst = (Transform)Object.Instantiate(prefab);
			inst.parent = spawnPool.transform;
			return inst;
		}
	}
}
