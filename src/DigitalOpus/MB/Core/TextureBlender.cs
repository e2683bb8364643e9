/*
 * Hooks for shader-specific tinting when textures are combined: a shader name test, setup before
 * each texture is tinted, per-pixel blending, and handling of non-texture properties and
 * untextured materials.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace DigitalOpus.MB.Core
{
    public interface TextureBlender
    {

        bool DoesShaderNameMatch(string shaderName);

        void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);

        /// <summary>
        /// Receives one pixel colour for the named property and returns the colour to write in its
        /// place.
        /// </summary>
        Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);

        bool NonTexturePropertiesAreEqual(Material a, Material b); //compares material properties that are not texture properties.

        void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);

        Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
    }

}
