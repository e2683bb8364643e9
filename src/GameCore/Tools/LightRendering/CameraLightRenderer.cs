using UnityEngine;

namespace GameCore.Tools.LightRendering
{
    /// <summary>
    /// Шейдер для света.
    /// </summary>
    public class CameraLightRenderer : MonoBehaviour
    {
        public Shader shader;
        Camera camera;

        /// <summary>
        /// Обновление шейдера, заменение.
        /// </summary>
        public void UpdateShader()
        {
            // The camera is fetched here, so this must run on an object that has a Camera.
            camera = GetComponent<Camera>();            
            // An empty tag makes every object render with the replacement shader.
            camera.SetReplacementShader(shader, string.Empty);
        }
    }
}
