using System.Collections.Generic;

namespace GameCore.Tools
{
    using UnityEngine;    

    public class GameTools
    {        
        //time for action animation
        public const float V_anim_time = 0.35f;
        /// <summary>
        /// Durations in seconds; slow, medium and default map to 0.75, 0.5 and 0.25.
        /// </summary>
        public const float V_anim_time_wait = 0.0f;
        public const float anim_duration_const = 0.25f;
        public const float anim_duration_const_medium = 0.5f;
        public const float anim_duration_const_slow = 0.75f;

        public enum AnimationSpeed
        {
            slow, medium, fast, immediate
        }

        #region Object

        /// <summary>
        /// Активация объекта.
        /// </summary>
        /// <param name="obj">Объект.</param>
        public static void SetObjActive(Transform obj)
        {
            if (obj != null)
                SetObjActive(obj.gameObject, true);
        }

        /// <summary>
        /// Совместимость с Setactive
        /// </summary>
        /// <param name="obj">Transform.</param>
        /// <param name="isActive">Включить или выключить.</param>
        public static void SetObjActive(Transform obj, bool isActive)
        {
            if (obj != null)
                SetObjActive(obj.gameObject, isActive);
        }

        /// <summary>
        /// Активация объекта.
        /// </summary>
        /// <param name="obj">Объект</param>
        public static void SetObjActive(GameObject obj)
        {
            SetObjActive(obj, true);
        }

        /// <summary>
        /// Совместимость с SetActive
        /// </summary>
        /// <param name="obj">Объекта</param>
        /// <param name="isActive">Включить или выключить.</param>
        public static void SetObjActive(GameObject obj, bool isActive)
        {
            if (obj == null)
                return;            

            // SetActive is only called when the state actually changes.
            if (obj.activeSelf != isActive)
            {                
                obj.SetActive(isActive);
            }
        }
        #endregion

        #region Animation

        /// <summary>
        /// Вызывает анимацию на указанных аниматорах в pathToScript, ставит в этот в указанную позицию.
        /// </summary>
        /// <param name="curve">Кривая</param>
        /// <param name="speed">Скорость анимации.</param>
        /// <param name="tweens">Tween, список анимируемых объектов.</param>
        public static void PlayTweenAnimationForward(AnimationCurve curve, float speed, params UITweener[] tweens)
        {
            // speed is used as the tween duration in seconds, not a rate.
            for (int i = 0; i < tweens.Length; i++)
            {       
                // Resetting the factor to 0 makes the tween always play from its start.
                tweens[i].tweenFactor = 0;
                tweens[i].duration = speed;
                tweens[i].animationCurve = curve;
                tweens[i].PlayForward();
            }
        }

        /// <summary>
        /// Вызывает обратную анимацию на указанных аниматорах в pathToScript, ставит в этот в указанную позицию.
        /// </summary>
        /// <param name="curve">Кривая</param>
        /// <param name="speed">Скорость анимации.</param>
        /// <param name="tweens">Tween, список анимируемых объектов.</param>
        public static void PlayTweenAnimationReverse(AnimationCurve curve, float speed, params UITweener[] tweens)
        {
            for (int i = 0; i < tweens.Length; i++)
            {                
                // Set to 1 so the reverse play always starts from the end.
                tweens[i].tweenFactor = 1;
                tweens[i].duration = speed;
                tweens[i].animationCurve = curve;
                tweens[i].PlayReverse();
            }
        }

        /// <summary>
        /// Сделать анимацию заверщенной, без задержки.
        /// </summary>
        /// <param name="tweens">Твин.</param>
        public static void JustPlayTweenAnimationForward(params UITweener[] tweens)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                // Null entries are skipped, unlike the Play methods above, which require every
                // tween to be set.
                if (tweens[i] == null) continue;
                tweens[i].tweenFactor = 0;
                tweens[i].PlayForward();
            }
        }

        /// <summary>
        /// Сделать анимацию завершенной в обратную сторону, без задержки.
        /// </summary>
        /// <param name="tweens">Твин.</param>
        public static void JustPlayTweenAnimationReverse(params UITweener[] tweens)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i] == null) continue;
                tweens[i].tweenFactor = 1;
                tweens[i].PlayReverse();
            }
        }

        /// <summary>
        /// Гтовые скорости анимаций в дефолтных отношениях.
        /// </summary>
        /// <param name="speed">Требуемая скорость</param>
        /// <returns>Возвращает длину анимации.</returns>
        public static float GetAnimationSpeed(AnimationSpeed speed)
        {
            switch (speed)
            {
                case AnimationSpeed.slow:
                    return anim_duration_const_slow;

                case AnimationSpeed.medium:
                    return anim_duration_const_medium;

                // Immediate uses a short non-zero duration instead of 0.
                case AnimationSpeed.immediate:
                    return 0.01f;

                // fast falls through to the default 0.25 s.
                default:
                    return anim_duration_const;
            }
        }

        /// <summary>
        /// Установка в начальное или в конечное положение.
        /// </summary>
        /// <param name="is_to_start">true или false.</param>
        /// <param name="tweens">Твин.</param>
        public static void SetTweensToNull(bool is_to_start, params UITweener[] tweens)
        {
            // true puts tweens at the start (0), false at the end (1).
            float pos = is_to_start ? 0 : 1;
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i] == null) continue;
                tweens[i].ResetToBeginning();
                tweens[i].tweenFactor = pos;
                // Sample applies the pose right away, and disabling the tween keeps it frozen
                // there.
                tweens[i].Sample(pos, true);
                tweens[i].enabled = false;
            }
        }

        /// <summary>
        /// Установка Твина к какой-то позиции.
        /// </summary>
        /// <param name="factor">Позиция, типа 0.5 или 0.</param>
        /// <param name="tweens">Твин.</param>
        public static void SetTweensToFactor(float factor, params UITweener[] tweens)
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                if (tweens[i] == null) continue;
                // Example: factor 0.5 shows the tween halfway and holds it.
                tweens[i].tweenFactor = factor;
                tweens[i].Sample(factor, true);
                tweens[i].enabled = false;
            }
        }
        #endregion

        #region math

        /// <summary>
        /// Прогресс числа от 0 до 1 на промежутке.
        /// </summary>
        /// <param name="value">Число.</param>
        /// <param name="min">Min.</param>
        /// <param name="max">Max.</param>
        public static float GetValueBetween(float value, float min, float max)
        {
            // Example: value 15 between 10 and 20 gives 0.5. When min equals max one of these
            // checks always returns, so there is no division by zero.
            if (value <= min) return 0;
            if (value >= max) return 1;
            return (value - min) / (max - min);
        }
        
        /// <summary>
        /// Ограничить значение рамками min max.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="min">Min.</param>
        /// <param name="max">Max.</param>
        public static float ValueLimits(float value, float min, float max)
        {
            // Returns value clamped to the range min to max.
            if (value <= min) return min;
            if (value >= max) return max;
            return value;
        }
        #endregion

        /// <summary>
        /// The root itself is not checked; children are walked depth first, taking at most one
        /// component from each.
        /// </summary>
        public static List<T> GetAllComponentsInChilds<T>(GameObject root) where T : Component
        {
            List<T> list = new List<T>();
            for (int i = 0; i < root.transform.childCount; i++)
            {
                Transform trans = root.transform.GetChild(i);
                T com = trans.GetComponent<T>();
                if (com != null)
                    list.Add(com);
                list.AddRange(GetAllComponentsInChilds<T>(trans.gameObject));
            }
            return list;
        }
    }
}
