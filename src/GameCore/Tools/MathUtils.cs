using UnityEngine;

namespace GameCore.Tools
{
    public class MathUtils : MonoBehaviour
    {
        /// <summary>
        /// Расчет простой линейной интерполяции.
        /// </summary>
        public static float FloatLerp(float val, float min, float max)
        {
            // Maps val to a 0 to 1 range, clamped at both ends.
            return FloatLerp(val, min, max, 0, 1);
        }

        /// <summary>
        /// Расчет простой линейной интерполяции с выбором результата на выходе.
        /// </summary>
        public static float FloatLerp(float val, float min, float max, float minResult, float maxResult)
        {
            float resultFloat = 0;

            // Values outside min to max clamp to the result ends. Example: val 5 in 0 to 10 mapped
            // to 100 to 200 gives 150.
            if (val > max)
                resultFloat = maxResult;
            else if (val < min)
                resultFloat = minResult;
            else
                resultFloat = minResult + ((val - min) / (max - min)) * (maxResult - minResult);

            return resultFloat;
        }
    }
}
