/*
 * Item drop on the map that removes itself a fixed time after Init. Start caches the child mesh
 * renderers, sprite renderers and particle systems. ModifyAlphaObject3D uses those caches to set a
 * shared alpha. The public destroyed flag is set in the same step as Destroy.
 */
using UnityEngine;

namespace GameCore.UI.Map
{
    public class DropView : MonoBehaviour
    {
        /// <summary>
        /// Lifetime in seconds, counted from Init.
        /// </summary>
        const float dropsMaxTimer = 20f;

        public SpriteRenderer glow;
        public Transform item;

        private MeshRenderer[] _meshRenderers;
        private SpriteRenderer[] _spriteRenderers;
        private ParticleSystem[] _particles;

        float timer;

        bool inited;

        /// <summary>
        /// Set in the same step as Destroy, since the object only disappears at the end of the
        /// frame.
        /// </summary>
        public bool destroyed;

        void Start()
        {
            _meshRenderers = GetComponentsInChildren<MeshRenderer>();
            _spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            _particles = GetComponentsInChildren<ParticleSystem>();

            // Disabled until Init, so the countdown does not run for drops never initialised; a
            // drop initialised as soon as it is made keeps counting.
            enabled = inited;
        }

        public void Init()
        {
            // Calling Init again restarts the full 20-second countdown.
            timer = dropsMaxTimer;
            inited = true;
            enabled = true;
        }

        void FixedUpdate()
        {
            // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so the count
            // stays in seconds.
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                destroyed = true;

                Destroy(gameObject);

                return;
            }
        }

        private void PrepareMaterialsObject3D()
        {
        }

        private void ModifyAlphaObject3D(float a)
        {
            foreach (var item in _meshRenderers)
            {
                // Writes to sharedMaterial, so every renderer using that material changes; e.g. a
                // = 0.25 gives white minus 0.75 alpha, i.e. (1, 1, 1, 0.25).
                item.sharedMaterial.color = Color.white - Color.black * (1f - a);
            }

            foreach (var item in _spriteRenderers)
            {
                item.color = Color.white - Color.black * (1f - a);
            }

            foreach (var item in _particles)
            {
                // Adds the difference to alpha only, so the particle colour keeps its RGB and its
                // alpha becomes a.
                item.startColor += Color.black * (a - item.startColor.a);
            }
        }
    }
}
