using System.Collections;
using GameCore.Common;
using UnityEngine;

namespace GameCore.Server.Game
{
    /// <summary>
    /// Тикающий таймер в игре
    /// </summary>
    public class GameTimer
    {       
        /// <summary>
        /// Создание таймера со сброшенным временем.
        /// </summary>
        public GameTimer()
        {
            // Start from zero so reading time before the first Start gives 0.
            Reset();
        }

        /// <summary>
        /// Запуск таймера.
        /// </summary>
        public void Start()
        {
            // The coroutine is hosted on ActionManager, so the timer only ticks while that object
            // is active.
            tickRoutine = ActionManager.Instance.StartCoroutine(Tick());
        }

        /// <summary>
        /// Остановка таймера.
        /// </summary>
        public void Stop()
        {
            // Does nothing if the timer was never started or is already stopped.
            if (tickRoutine != null)
            {
                ActionManager.Instance.StopCoroutine(tickRoutine);
                tickRoutine = null;
            }
        }

        /// <summary>
        /// Сбросить таймер.
        /// </summary>
        public void Reset()
        {
            // Only clears the value; a running timer keeps ticking from zero.
            time.value = 0;
        }

        /// <summary>
        /// Метод таймера
        /// </summary>
        private IEnumerator Tick()
        {
            while (true)
            {
                // Adds scaled frame time, so pausing Time.timeScale also pauses the timer.
                time.value += Time.deltaTime;
                deltaTime.Send(Time.deltaTime);                
                yield return null;
            }
        }

        /// <summary>
        /// Таймер (в секундах).
        /// </summary>
        public FloatCell time = new FloatCell();
        
        /// <summary>
        /// Стрим для отправки дельты таймера.
        /// </summary>
        public Stream<float> deltaTime = new Stream<float>();

        /// <summary>
        /// Запущенная корутина таймера.
        /// </summary>
        private Coroutine tickRoutine;
    }
}
