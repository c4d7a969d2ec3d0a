// Working replacement for the PathologicalGames pool manager: named pools that spawn instances of prefabs,
// reuse despawned ones, and despawn now or after a delay, with OnSpawned/OnDespawned messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, Action<SpawnPool>> onCreated = new Dictionary<string, Action<SpawnPool>>();

        public SpawnPool this[string poolName]
        {
            get
            {
                if (pools.TryGetValue(poolName, out SpawnPool pool) && pool) return pool;
                throw new KeyNotFoundException("No SpawnPool named '" + poolName + "'");
            }
        }

        public void AddOnCreatedDelegate(string poolName, Action<SpawnPool> createdDelegate)
        {
            onCreated.TryGetValue(poolName, out Action<SpawnPool> existing);
            onCreated[poolName] = existing + createdDelegate;
            if (pools.TryGetValue(poolName, out SpawnPool pool) && pool) createdDelegate(pool);
        }

        public void Destroy(string poolName)
        {
            if (!pools.TryGetValue(poolName, out SpawnPool pool)) return;
            pools.Remove(poolName);
            if (pool) Object.Destroy(pool.gameObject);
        }

        public void DestroyAll()
        {
            foreach (SpawnPool pool in pools.Values)
                if (pool) Object.Destroy(pool.gameObject);
            pools.Clear();
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
            if (onCreated.TryGetValue(pool.poolName, out Action<SpawnPool> created)) created(pool);
        }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool current) && ReferenceEquals(current, pool)) pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        class PrefabPool
        {
            public readonly List<Transform> spawned = new List<Transform>();
            public readonly List<Transform> despawned = new List<Transform>();
        }

        // Readonly, so Instantiate of a pool prefab gives the clone fresh, empty tables.
        readonly Dictionary<Transform, PrefabPool> byPrefab = new Dictionary<Transform, PrefabPool>();
        readonly Dictionary<Transform, PrefabPool> byInstance = new Dictionary<Transform, PrefabPool>();
        readonly Dictionary<Transform, int> spawnCount = new Dictionary<Transform, int>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() { PoolManager.Pools.Remove(this); }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab.transform, pos, rot); }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (!byPrefab.TryGetValue(prefab, out PrefabPool pp)) byPrefab[prefab] = pp = new PrefabPool();
            pp.despawned.RemoveAll(t => !t);
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[pp.despawned.Count - 1];
                pp.despawned.RemoveAt(pp.despawned.Count - 1);
                if (inst.parent != transform) inst.SetParent(transform, false);
            }
            else
            {
                inst = Object.Instantiate(prefab, pos, rot, transform);
                inst.name = prefab.name + (pp.spawned.Count + 1).ToString("000");
                byInstance[inst] = pp;
            }
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            pp.spawned.Add(inst);
            spawnCount.TryGetValue(inst, out int n);
            spawnCount[inst] = n + 1;
            inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public AudioSource Spawn(AudioSource prefab) { return Spawn(prefab, prefab.transform.position, prefab.transform.rotation); }

        /// <summary>
        /// Plays the source and returns it. PathologicalGames also despawns such an instance once
        /// it stops playing, which this stub never does.
        /// </summary>
        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            AudioSource source = Spawn(prefab.transform, pos, rot).GetComponent<AudioSource>();
            source.Play();
            return source;
        }


        /// <summary>
        /// Plays the system. PathologicalGames despawns the instance once its particles are gone,
        /// but this stub leaves it spawned until Despawn is called.
        /// </summary>
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            ParticleSystem system = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
            system.Play();
            return system;
        }

        public void Despawn(Transform instance)
        {
            // An instance this pool did not spawn, or one already despawned, is ignored silently
            // here, whereas PathologicalGames logs an error.
            if (!byInstance.TryGetValue(instance, out PrefabPool pp) || !pp.spawned.Remove(instance)) return;
            pp.despawned.Add(instance);
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, float seconds) { Despawn(instance, seconds, null); }

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            spawnCount.TryGetValue(instance, out int n);
            StartCoroutine(DespawnLater(instance, seconds, parent, n));
        }

        // Does nothing if the instance was despawned (and perhaps spawned again) in the meantime.
        IEnumerator DespawnLater(Transform instance, float seconds, Transform parent, int spawnedAs)
        {
            yield return new WaitForSeconds(seconds);
            if (!instance || !byInstance.TryGetValue(instance, out PrefabPool pp) || !pp.spawned.Contains(instance)) yield break;
            if (spawnCount[instance] != spawnedAs) yield break;
            if (parent) instance.SetParent(parent);
            Despawn(instance);
        }
    }
}
