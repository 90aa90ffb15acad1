// Replacement for the outside PathologicalGames "PoolManager" plug-in parts the game calls (SpawnPoolsDict, SpawnPool,
// PrefabPool); the game's own trimmed PoolManager and PoolManagerUtils stay in src/. Written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>The pools by name; Create makes a pool with its own group object.</summary>
    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            this[poolName] = pool;
            return pool;
        }
    }

    /// <summary>A prefab's instances: spawned ones are active, despawned ones wait inactive under the pool's group.</summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        internal readonly List<Transform> m_listSpawned = new List<Transform>();
        internal readonly List<Transform> m_listDespawned = new List<Transform>();
        internal float m_fCullTime = -1f;

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly List<PrefabPool> m_listPools = new List<PrefabPool>();

        public Transform group { get { return transform; } }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            m_listPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform t = NewInstance(prefabPool);
                PoolManagerUtils.SetActive(t.gameObject, false);
                prefabPool.m_listDespawned.Add(t);
            }
        }

        Transform NewInstance(PrefabPool pp)
        {
            Transform t = Instantiate(pp.prefab.gameObject).transform;
            t.name = pp.prefab.name;
            t.parent = group;
            return t;
        }

        /// <summary>Takes a waiting instance of the named prefab, or makes one; null when the limit stops it.</summary>
        public Transform Spawn(string prefabName)
        {
            PrefabPool pp = m_listPools.Find(p => p.prefab.name == prefabName);
            if (pp == null) { Debug.LogError("SpawnPool " + poolName + ": no prefab pool for " + prefabName); return null; }
            Transform t;
            if (pp.m_listDespawned.Count > 0)
            {
                t = pp.m_listDespawned[0];
                pp.m_listDespawned.RemoveAt(0);
            }
            else if (pp.limitInstances && pp.m_listSpawned.Count >= pp.limitAmount)
            {
                if (!pp.limitFIFO) return null;
                t = pp.m_listSpawned[0];
                pp.m_listSpawned.RemoveAt(0);
                PoolManagerUtils.SetActive(t.gameObject, false);
            }
            else t = NewInstance(pp);
            pp.m_listSpawned.Add(t);
            PoolManagerUtils.SetActive(t.gameObject, true);
            return t;
        }

        public void Despawn(Transform instance)
        {
            PrefabPool pp = m_listPools.Find(p => p.m_listSpawned.Contains(instance));
            if (pp == null) { Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned here"); return; }
            pp.m_listSpawned.Remove(instance);
            pp.m_listDespawned.Add(instance);
            PoolManagerUtils.SetActive(instance.gameObject, false);
            instance.parent = group;
            if (pp.cullDespawned && pp.m_listDespawned.Count > pp.cullAbove && pp.m_fCullTime < 0f) pp.m_fCullTime = Time.time + pp.cullDelay;
        }

        void Update()
        {
            foreach (PrefabPool pp in m_listPools)
            {
                // This stub destroys every instance above cullAbove in one pass, where PoolManager
                // culls at most cullMaxPerPass per pass, waiting cullDelay between passes.
                if (pp.m_fCullTime < 0f || Time.time < pp.m_fCullTime) continue;
                pp.m_fCullTime = -1f;
                while (pp.m_listDespawned.Count > pp.cullAbove)
                {
                    Destroy(pp.m_listDespawned[0].gameObject);
                    pp.m_listDespawned.RemoveAt(0);
                }
            }
        }
    }
}
