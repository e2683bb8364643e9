/*
 * Create spawns a small Grenade prefab 3 units above the map height at a point and attaches this
 * component. The component's Start resets the shared UIMap flashbang sprite to transparent, and
 * its FixedUpdate brightens the sprite, fades it, then destroys the spawned object.
 */
using UnityEngine;
using GameCore.UI.Map;
using GameCore.UI.Prefab;
using GameCore.Data;

namespace GameCore.Tools.Physic
{
    /// <summary>
    /// Эффект ослепления.
    /// </summary>
    public class Flashlight : MonoBehaviour
    {
        /// <summary>
        /// Создание эффекта.
        /// </summary>
        /// <param name="at">Позиция.</param>
        public static void Create(Point at)
        {            
            GameObject instance = PrefabObject.InstantiatePrefab("Grenade");
            instance.AddComponent<Flashlight>();
            instance.transform.localScale = Vector3.one * 0.3f;
            instance.transform.position = GeomUtils.HeightRaycast(at) + Vector3.up * 3f;            
        }

        //Задаем эффект и устанавливаем параметры.
        void Start()
        {
            flashbang = UIMap.inst.flashbang;
            flashbang.alpha = 0f;
            deltaIntensity = 20f;
            targetIntensity = 1f;
        }

        //Задаем эффект и устанавливаем параметры в течение времени ослепления.
        void FixedUpdate()
        {
            // The fade ends here, once alpha drops below zero, by removing the spawned object
            // along with this component.
            if (flashbang.alpha < 0f)
            {
                Destroy(gameObject);
                return;
            }

            if (flashbang.alpha > targetIntensity)
            {
                // Passing 1 reverses and shrinks the rate from +20 to -4 per second, so the flash
                // peaks in about 0.05 s and fades over about 0.25 s.
                deltaIntensity *= -0.2f;
                flashbang.alpha = targetIntensity;
            }

            flashbang.alpha += deltaIntensity * Time.deltaTime;
        }

        private UI2DSprite flashbang;
        private float deltaIntensity;
        private float targetIntensity;        
    }
}
