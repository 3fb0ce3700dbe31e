/*
 * Reuses GameObjects by prefab. Spawn takes a parked instance of the prefab or instantiates a new
 * one; Recycle hides an instance, parents it under the pool and parks it for the next Spawn. Two
 * maps share the state: spawnedObjects records which prefab each live instance came from, and
 * pooledObjects holds the hidden instances for each prefab. The static methods all go through
 * instance, which is set in Awake, so Awake must run before any Spawn or Recycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Co
{
    /// <summary>
    /// Reuses the rows of the lists: a recycled row is hidden and handed out again by the next
    /// Spawn of the same prefab. The scene sets up one startup pool per kind of row.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [Serializable]
        public class StartupPool
        {
            public GameObject prefab;
        }

        public static ObjectPool instance;

        public StartupPool[] startupPools;

        private readonly Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
        private readonly Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

        private void Awake()
        {
            instance = this;
            foreach (StartupPool pool in startupPools)
            {
                // With the prefab itself inactive, a new copy starts inactive and stays so until
                // Spawn has parented and placed it and then activates it.
                pool.prefab.SetActive(false);
            }
        }

        public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            List<GameObject> pooled;
            GameObject obj = null;
            if (instance.pooledObjects.TryGetValue(prefab, out pooled))
            {
                // An object destroyed elsewhere compares equal to null in Unity; removing those
                // entries keeps a dead object from being handed out.
                pooled.RemoveAll(o => o == null);
                if (pooled.Count > 0)
                {
                    obj = pooled[0];
                    pooled.RemoveAt(0);
                }
            }
            if (obj == null)
            {
                obj = Instantiate(prefab, parent);
            }
            // A reused object sits under the pool's transform, so it is reparented here, and
            // position and rotation are set relative to the new parent.
            obj.transform.SetParent(parent);
            obj.transform.localPosition = position;
            obj.transform.localRotation = rotation;
            obj.SetActive(true);
            instance.spawnedObjects[obj] = prefab;
            return obj;
        }

        public static void Recycle(GameObject obj)
        {
            GameObject prefab;
            if (obj == null || !instance.spawnedObjects.TryGetValue(obj, out prefab))
            {
                return;
            }
            instance.spawnedObjects.Remove(obj);
            if (!instance.pooledObjects.ContainsKey(prefab))
            {
                instance.pooledObjects[prefab] = new List<GameObject>();
            }
            instance.pooledObjects[prefab].Add(obj);
            obj.transform.SetParent(instance.transform);
            obj.SetActive(false);
        }

        public static void RecycleAll(GameObject prefab)
        {
            List<GameObject> spawned = new List<GameObject>();
            foreach (KeyValuePair<GameObject, GameObject> item in instance.spawnedObjects)
            {
                if (item.Value == prefab)
                {
                    spawned.Add(item.Key);
                }
            }
            foreach (GameObject obj in spawned)
            {
                Recycle(obj);
            }
        }
    }
}
