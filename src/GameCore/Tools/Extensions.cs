using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameCore.Tools
{
    /// <summary>
    /// Расширения.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Генератор случайных чисел.
        /// </summary>
        private static System.Random random = new System.Random();

        /// <summary>
        /// Получение случайного target'a.
        /// </summary>
        /// <typeparam name="T">Переменная.</typeparam>
        /// <param name="list">Цель.</param>
        public static T Random<T>(this List<T> list)
        {
            // An empty list gives default(T), null for reference types.
            if (list.Count == 0) return default(T);

            int index = Extensions.random.Next(list.Count);
            return list[index];
        }

        /// <summary>
        /// Получение случайного Target
        /// </summary>
        /// <typeparam name="T">Переменная.</typeparam>
        /// <param name="list">Цель.</param>
        public static T Random<T>(this IEnumerable<T> list)
        {
            // Copies the sequence into a new list before picking.
            return list.ToList<T>().Random();
        }

        /// <summary>
        /// Поиск первого совпадения.
        /// </summary>
        /// <typeparam name="T">Переменная.</typeparam>
        /// <param name="list">Цель.</param>
        /// <param name="compareFunc">Функция проверки</param>
        public static T FirstMatch<T>(this List<T> list, Func<T, bool> compareFunc)
        {
            // Returns default(T) when nothing matches, which cannot be told apart from a matching
            // default value.
            for (int i = 0, count = list.Count; i < count; i++)
            {
                var element = list[i];
                if (compareFunc(element))
                    return element;
            }
            return default(T);
        }
    }

    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            // Values come in the order Enum.GetValues returns them.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }    
}
