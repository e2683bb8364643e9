/*
 * Launches a prefab as a tumbling projectile between two map objects. Create spawns the named
 * prefab at 0.4 scale, starting 2.5 units above the source's ground position and aiming 3 units
 * above the target's. Init then gives the object a Rigidbody moving along that line at the given
 * speed with a random spin. It schedules destruction after the time a straight flight at that
 * speed would take.
 */
using UnityEngine;
using GameCore.UI.Prefab;
using GameCore.Data;

namespace GameCore.Tools.Physic
{
    /// <summary>
    /// Создание летающего объекта.
    /// </summary>
    public class FlyingObject : MonoBehaviour
    {
        /// <summary>
        /// Создаем объект.
        /// </summary>
        /// <param name="objectName">Название.</param>
        /// <param name="from">От куда.</param>
        /// <param name="to">До куда.</param>
        /// <param name="speed">Скорость</param>
        public static void Create(string objectName, IMapObject from, IMapObject to, float speed)
        {
            GameObject instance = PrefabObject.InstantiatePrefab(objectName);
            instance.transform.localScale = Vector3.one * 0.4f;

            FlyingObject flyingObject = instance.AddComponent<FlyingObject>();

            Vector3 fromPos = GeomUtils.Convert2DToTopDown(from.GetPosition()) + Vector3.up * 2.5f;
            Vector3 toPos = GeomUtils.Convert2DToTopDown(to.GetPosition()) + Vector3.up * 3f;
            flyingObject.Init(fromPos, toPos, speed);
        }

        /// <summary>
        /// Инициализация с параметрами.
        /// </summary>
        /// <param name="from">От куда.</param>
        /// <param name="to">До куда.</param>
        /// <param name="speed">Скорость объекта.</param>
        public void Init(Vector3 from, Vector3 to, float speed)
        {
            Rigidbody body = gameObject.AddComponent<Rigidbody>();

            Vector3 heading = to - from;
            float distance = heading.magnitude;
            // Lifetime is the straight-line travel time, for example 10 units at speed 5 gives 2
            // seconds.
            float time = distance / speed;
            heading.Normalize();
            // Normalizing and then scaling by speed gives a velocity whose length equals speed,
            // for example heading (6,0,8) at speed 5 becomes (3,0,4).
            heading.Scale(Vector3.one * speed);

            body.position = from;
            body.velocity = heading;
            // The Euler angles of a random rotation become the angular velocity components, giving
            // each projectile a different spin.
            body.angularVelocity = Random.rotation.eulerAngles;
        
            Destroy(gameObject, time);
        }
    }
}
