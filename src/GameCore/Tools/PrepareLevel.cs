/*
 * Configures a level hierarchy for physics and rendering. Prepare first marks this object and all
 * its descendants static. It then walks each assigned group, giving every object the matching
 * layer and replacing its collider: decors lose theirs, walls get box colliders and obstacles mesh
 * colliders. Floors choose between box and mesh depending on height. Objects under NoShadows stop
 * casting shadows, and ShadowCaster alone becomes a shadow-only renderer. The Walls and Obstacles
 * layers match those GeomUtils casts rays against. Every group field must be assigned, since each
 * is walked without a null check.
 */
using System;
using UnityEngine;

namespace GameCore.Tools
{
    public class PrepareLevel : MonoBehaviour
    {
        public GameObject Decors;
        public GameObject Floor;
        public GameObject Walls;
        public GameObject Obstacles;
        public GameObject[] NoShadows;
        public GameObject ShadowCaster;

        public void Prepare()
        {
            ActRecursively(gameObject, go => go.isStatic = true);

            ActRecursively(Decors, PrepareDecors);
            ActRecursively(Floor, PrepareFloor);
            ActRecursively(Walls, PrepareWalls);
            ActRecursively(Obstacles, PrepareObstacles);

            for (var i = 0; i < NoShadows.Length; i++)
                ActRecursively(NoShadows[i], DisableShadows);

            // Unlike the other groups this is applied to the ShadowCaster object only, not to its
            // children.
            EnableShadows(ShadowCaster);
        }

        private void PrepareDecors(GameObject go)
        {
            go.layer = LayerMask.NameToLayer("Decors");

            RemoveCollider(go);
        }

        private void PrepareFloor(GameObject go)
        {
            go.layer = LayerMask.NameToLayer("Floor");

            RemoveCollider(go);

            if (go.GetComponent<MeshRenderer>())
            {
                var col = go.AddComponent<BoxCollider>();
                // A flat floor piece keeps the cheaper box; one whose box is taller than 0.1
                // units, such as a ramp or step, gets a mesh collider matching its shape instead.
                if (col.bounds.size.y > 0.1f)
                {
                    RemoveCollider(go);
                    go.AddComponent<MeshCollider>();
                }
            }
        }

        private void PrepareWalls(GameObject go)
        {
            go.layer = LayerMask.NameToLayer("Walls");

            RemoveCollider(go);

            if (go.GetComponent<MeshRenderer>())
                go.AddComponent<BoxCollider>();
        }

        private void PrepareObstacles(GameObject go)
        {
            go.layer = LayerMask.NameToLayer("Obstacles");

            RemoveCollider(go);

            if (go.GetComponent<MeshRenderer>())
                go.AddComponent<MeshCollider>();
        }

        private void RemoveCollider(GameObject go)
        {
            var collider = go.GetComponent<Collider>();
            if (collider == null)
                return;

            // DestroyImmediate removes the collider at once, so the next GetComponent, as in
            // PrepareFloor's second removal, finds the collider that was just added instead of the
            // one pending destruction. Only the first collider found is removed.
            DestroyImmediate(collider);
        }

        private void EnableShadows(GameObject go)
        {
            var render = go.GetComponent<MeshRenderer>();
            if (render == null)
                return;

            render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
            render.receiveShadows = false;
        }

        private void DisableShadows(GameObject go)
        {
            var render = go.GetComponent<MeshRenderer>();
            if (render == null)
                return;

            render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            render.receiveShadows = true;
        }

        private static void ActRecursively(GameObject parent, Action<GameObject> action)
        {
            // The action runs on the parent before its children, so every object in the subtree is
            // visited in pre-order.
            action(parent);

            foreach (Transform child in parent.transform)
                ActRecursively(child.gameObject, action);
        }
    }
}
