/*
 * Sends each rendered camera frame to its destination through the material mat as a full-screen
 * effect.
 */
using UnityEngine;

namespace GameCore.UI.ImageEffects
{
    public class CameraImageEffect : MonoBehaviour
    {
        public Material mat;

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, mat);
        }
    }
}
