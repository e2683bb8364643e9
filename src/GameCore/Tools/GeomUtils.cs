using GameCore.Data;
using GameCore.Server.Game;
using UnityEngine;

namespace GameCore.Tools
{    
    public static class GeomUtils
    {
        /// <summary>
        /// Конвертация в 3D.
        /// </summary>
        /// <param name="input">2D точка.</param>
        /// <param name="y">Высота Y.</param>
        public static Vector3 Convert2DToTopDown(this Point input, float y = 0.0f)
        {
            // 2D y becomes -z. Example: (3, 4) with y 1 gives (3, 1, -4). An empty point gives the
            // origin and ignores y.
            return input.empty ? Vector3.zero : new Vector3(input.x, y, -input.y);
        }

        /// <summary>
        /// Конвертация в 2D.
        /// </summary>
        /// <param name="input">3D точка.</param>
        public static Point ConvertTopDownTo2D(this Vector3 input)
        {
            // Reverses Convert2DToTopDown and drops the height: (3, 1, -4) gives (3, 4).
            return new Point(input.x, -input.z);
        }

        /// <summary>
        /// Подлетаем точку, и устанавливаем сразу по высоте.
        /// </summary>
        /// <param name="position">Позиция объекта.</param>
        /// <param name="heightOverride">Высота объекта, по которой нужно будет выставить итоговую позицию.</param>
        public static Vector3 HeightRaycast(Point position, Point heightOverride = new Point())
        {
            // With no override the result snaps to the nearest pathfinding node, so x and z can
            // move too.
            if (heightOverride == new Point())
            {
                return AstarPath.active.GetNearest(Convert2DToTopDown(position)).position;
            }
            // With an override, x and z stay as given and only the height comes from the node
            // nearest the override.
            var height = AstarPath.active.GetNearest(Convert2DToTopDown(heightOverride)).position.y;
            var result = Convert2DToTopDown(position);
            result.y = height;
            return result;
        }
        #region RayCast

        /// <summary>
        /// Случайная точка в радиусе около объекта.
        /// </summary>
        /// <param name="position">Позиция.</param>
        /// <param name="radius">Радиус.</param>
        public static Point RandomAround(Point position, float radius)
        {
            float angle = Random.Range(0, 360.0f);
            // The distance is uniform between 0 and radius, so points cluster toward the centre.
            return position + Point.FromAngle(angle) * Random.Range(0, radius);
        }

        /// <summary>
        /// Проверка расстояния движения.
        /// </summary>
        /// <param name="from">От.</param>
        /// <param name="to">До.</param>
        public static bool MoveRaycast(Point from, Point to)
        {
            // A low ray that also hits obstacles and objects. Returns true when the path is free.
            return BasicRaycast(from, to, characterRayHeight, "Walls", "Doors", "Obstacles", "Objects");
        }
 
        /// <summary>
        /// Проверяем, что можно увидеть цель на дистанции (в классе игрока).
        /// </summary>
        /// <param name="player">Игрок.</param>
        /// <param name="target">Цель.</param>
        /// <param name="distanceLimit">Дистанция на отработку.</param>
        public static bool IsTargetVisible(IMapObject player, IMapObject target, float distanceLimit = -1f)
        {
            return VisibilityRaycast(player.GetPosition(), target.GetPosition(), distanceLimit);
        }

        /// <summary>
        /// Проверяем, что можно увидеть цель на дистанции.
        /// </summary>
        /// <param name="from">От.</param>
        /// <param name="to">До.</param>
        /// <param name="distanceLimit">Максимальная дистанция для атаки.</param>
        public static bool VisibilityRaycast(Point from, Point to, float distanceLimit = -1f)
        {
            float distance = from.Distance(to);
            // A limit of zero or below means no distance limit. The high ray hits only walls and
            // doors, so low obstacles do not block sight.
            return (distanceLimit <= 0f || distance <= distanceLimit) 
                && BasicRaycast(from, to, visibilityRayHeight, "Walls", "Doors");
        }

        /// <summary>
        /// Бросаем луч с позиции к нужной точке.
        /// </summary>
        /// <param name="from">От.</param>
        /// <param name="to">До.</param>
        /// <param name="height">Высота объекта.</param>
        /// <param name="layerNames">Имя объекта.</param>
        /// <returns>Делаем луч.</returns>
        private static bool BasicRaycast(Point from, Point to, float height, params string[] layerNames)
        {
            // An empty endpoint counts as blocked.
            if (from.empty || to.empty)
                return false;
            Vector3 a = Convert2DToTopDown(from) + Vector3.up * height;
            Vector3 b = Convert2DToTopDown(to) + Vector3.up * height;
            Vector3 heading = b - a;

            // The ray stops at the target point, so anything beyond it is ignored; true means
            // nothing was hit.
            return !Physics.Raycast(new Ray(a, heading), heading.magnitude, LayerMask.GetMask(layerNames));
        }
        #endregion

        /// <summary>
        /// Высота луча перемещения.
        /// </summary>
        private const float characterRayHeight = 0.25f;
        /// <summary>
        /// Высота луча видимости
        /// </summary>
        private const float visibilityRayHeight = 1.5f;
    }
}
