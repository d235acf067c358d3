// Stand-in for PoolManager (PathologicalGames): pools made on first use by name. Spawn clones the prefab through
// Instantiate (or reuses a despawned clone of it), activates it and returns its transform; Despawn deactivates the clone
// and keeps it under the pool for reuse; IsSpawned is true only for clones that are out. Each pool is an object of the
// current scene, as the game's pools were, so a scene change destroys it and the next use makes a new one.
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
        internal SpawnPoolsDict() { StandInPlayer.OnReset += () => pools.Clear(); }

        public SpawnPool this[string key] => pools.TryGetValue(key, out var p) && p != null ? p : Create(key);

        public SpawnPool Create(string poolName)
        {
            var p = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            p.poolName = poolName;
            return pools[poolName] = p;
        }

        public bool Destroy(string poolName)
        {
            if (!pools.TryGetValue(poolName, out var p)) return false;
            pools.Remove(poolName);
            if (p != null) Object.Destroy(p.gameObject);
            return true;
        }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();        // clone -> prefab
        readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>(); // prefab -> clones

        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity);

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform inst = null;
            if (despawned.TryGetValue(prefab, out var free))
            {
                free.RemoveAll(x => x == null);
                if (free.Count > 0) { inst = free[free.Count - 1]; free.RemoveAt(free.Count - 1); inst.position = pos; inst.rotation = rot; }
            }
            if (inst == null) inst = Instantiate(prefab, pos, rot, transform);
            spawned[inst] = prefab;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null || !spawned.TryGetValue(instance, out var prefab))
            {
                Debug.LogWarning(poolName + " pool: " + (instance == null ? "null" : instance.name) + " was not spawned by this pool.");
                return;
            }
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            if (!despawned.TryGetValue(prefab, out var free)) despawned[prefab] = free = new List<Transform>();
            free.Add(instance);
        }

        public bool IsSpawned(Transform instance) => instance != null && spawned.ContainsKey(instance);
    }
}
