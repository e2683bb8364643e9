/*
 * Registry of prefab templates found under this object at Awake, looked up by id or by component
 * type through a static instance. Awake walks the hierarchy depth-first and keeps each object that
 * carries a PrefabObject with a non-empty id; for duplicate ids the first one wins. Type lookups
 * scan the id registry and cache any hit. Misses log an error and return null, and so do calls
 * made before Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore.UI.Prefab
{
    public class PrefabCollection : MonoBehaviour
    {
        private static PrefabCollection instance;
        private readonly Dictionary<string, GameObject> collection = new Dictionary<string, GameObject>();
        /// <summary>
        /// Cache from a type's full name to the first matching prefab found.
        /// </summary>
        private readonly Dictionary<string, GameObject> collection_types = new Dictionary<string, GameObject>();

        void Awake()
        {
            var all = FindAll(gameObject);
            foreach (var o in all)
            {
                var c = o.GetComponent<PrefabObject>();
                if (!string.IsNullOrEmpty(c.id) && !collection.ContainsKey(c.id))
                {
                    collection.Add(c.id, o);
                }
            }
            // Set only after the registry is filled.
            instance = this;
        }


        public static GameObject GetPrefab(string id)
        {
            if ((instance != null) && (instance.collection.ContainsKey(id)))
            {
                return instance.collection[id];
            }
            Debug.LogErrorFormat("Prefab collection can't find element {0}", id);
            return null;
        }

        public static GameObject GetPrefab<T>()
        {
            var type = typeof(T).FullName;
            if (instance != null)
            {
                if (instance.collection_types.ContainsKey(type))
                {
                    return instance.collection_types[type];
                }

                // Dictionary value order is not specified, so when several prefabs carry T the one
                // returned is not fixed; misses are not cached and scan again each time.
                foreach (var obj in instance.collection.Values)
                {
                    var t = obj.GetComponent<T>();
                    if (t != null)
                    {
                        instance.collection_types.Add(type, obj);
                        return obj;
                    }
                }
            }
            Debug.LogErrorFormat("PrefabCollection can't find element type {0}", type);
            return null;
        }

        /// <summary>
        /// Includes root itself, with each parent listed before its children.
        /// </summary>
        private List<GameObject> FindAll(GameObject root)
        {
            var res = new List<GameObject>();
            var cmp = root.GetComponent<PrefabObject>();
            if (cmp != null)
            {
                res.Add(cmp.gameObject);
            }
            for (var i = 0; i < root.transform.childCount; i++)
            {
                res.AddRange(FindAll(root.transform.GetChild(i).gameObject));
            }
            return res;
        }
    }
}
