/*
 * Turns the listed lights off just before this camera culls and back on after it renders, so only
 * this camera draws without them.
 */
using UnityEngine;

namespace GameCore.Tools.LightRendering
{
    /// <summary>
    /// Отключение источника света.
    /// </summary>
    public class CameraLightDisabler : MonoBehaviour
    {
        public Light[] lights;
        private void OnPreCull()
        {
            foreach (var light in lights)
                light.enabled = false;
        }
        private void OnPostRender()
        {
            foreach (var light in lights)
                light.enabled = true;
        }
    }
}
