/*
 * Keeps a static registry from string id to a template GameObject, filled when a template's Awake
 * runs or, on the first InstantiatePrefab call, by scanning the children of a "Prefabs" object
 * beside the main menu's parent. InstantiatePrefab clones a registered template and removes the
 * PrefabObject component from the copy, so the copy carries no registry component.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore.UI.MainMenu;

namespace GameCore.UI.Prefab
{
    public class PrefabObject : MonoBehaviour
    {
        public string id;
        private static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static bool isInited = false;

        private static void Init()
        {
            if (isInited)
                return;
            // Set before the scan, so the scan of the "Prefabs" children runs once; templates
            // created later register themselves through Awake.
            isInited = true;

            // Expects UIMainMenu.instance to exist and every child of "Prefabs" to carry a
            // PrefabObject.
            foreach (Transform child in UIMainMenu.instance.transform.parent.Find("Prefabs"))
            {
                PrefabObject obj = child.GetComponent<PrefabObject>();
                obj.InitInstance();
            }
        }

        public static GameObject InstantiatePrefab(string id, Transform parent = null)
        {
            Init();
            // An unknown id gives null, so callers must check the result.
            if (!prefabs.ContainsKey(id))
                return null;

            GameObject result = Instantiate(prefabs[id], parent) as GameObject;
            Destroy(result.GetComponent<PrefabObject>());
            return result;
        }

        private void InitInstance()
        {
            // The first registration wins: a later object with the same id is ignored until the
            // registered template is destroyed.
            if (prefabs.ContainsKey(id))
                return;
            prefabs.Add(id, gameObject);
        }

        private void Awake()
        {
            InitInstance();
        }

        private void OnDestroy()
        {
            // A destroyed template leaves the registry, so one made again under its id can take
            // its place; a clone's component, destroyed at once, leaves its template registered.
            if (prefabs.ContainsKey(id) && prefabs[id] == gameObject)
                prefabs.Remove(id);
        }
    }
}
