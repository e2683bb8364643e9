/*
 * Exposes this object's world position as a 2D map Point, keeping x and negating z through
 * ConvertTopDownTo2D.
 */
using UnityEngine;
using GameCore.Data;

namespace GameCore.Tools.Physic
{
    /// <summary>
    /// Точка привязки на карте.
    /// </summary>
    public class AnchorPoint : MonoBehaviour
    {
        public Point position
        {
            get
            {
                return GeomUtils.ConvertTopDownTo2D(transform.position);
            }
        }
    }
}
