/*
 * Shows two kinds of transient feedback under one dialogs root: popup prefabs that destroy
 * themselves, and a queue of global text messages. InitPopup spawns a labelled popup, records it
 * in a shared static list and destroys it when its alpha tween finishes. Update takes queued
 * strings from listOfMessages one at a time into labelGlobalMessage and runs each through fade-in,
 * hold, fade-out and hide. ForcedFinish removes every live popup, hides the label, empties the
 * queue and records the time, after which InitPopup ignores calls for showTime seconds.
 */
using GameCore.Tools;
using GameCore.UI.Prefab;
using System.Collections.Generic;
using UnityEngine;

namespace GameCore.UI.Common
{
    public class UIDialogs : MonoBehaviour
    {
        /// <summary>
        /// Timeline of one message with these values: alpha rises over 0..0.25 s, stays 1 until
        /// 3.25 s, falls over 3.25..3.5 s, and the label hides once the timer passes 3.5 s.
        /// </summary>
        const float fadeTime = 0.25f;
        const float minShowTime = 1f;
        const float showTime = 3f;

        /// <summary>
        /// Static, so shared by every instance; holds popups that are not yet destroyed, so
        /// ForcedFinish can remove them early.
        /// </summary>
        static List<GameObject> listOfPopups = new List<GameObject>();
        /// <summary>
        /// Starts at 0, so InitPopup also drops every call during the first showTime seconds after
        /// startup, not only after a ForcedFinish.
        /// </summary>
        static float timeOfClear = 0f;

        /// <summary>
        /// FIFO queue read by Update: index 0 is shown next and removed when it is taken.
        /// </summary>
        public static List<string> listOfMessages = new List<string>();

        #region Сингелтон
        static UIDialogs instValue;

        /// <summary>
        /// Resolved lazily by scene path and cached; if no object exists at that path,
        /// GameObject.Find returns null and the GetComponent call throws.
        /// </summary>
        public static UIDialogs inst
        {
            get
            {
                if (instValue == null)
                    instValue = (UIDialogs)GameObject.Find("/UI Root/Dialogs").GetComponent(typeof(UIDialogs));

                return instValue;
            }
        }
        #endregion

        public UILabel labelGlobalMessage;

        float currentTimer;

        public static void InitPopup(string txt)
        {
            // Защита от выброса большого количества сообщений сразу после очистки
            if (Time.realtimeSinceStartup - timeOfClear < showTime)
                return;

            // The popup is parented under the dialogs root, so it is drawn with the rest of the
            // dialogs.
            GameObject popup = NGUITools.AddChild(inst.gameObject, PrefabCollection.GetPrefab("Popup"));
            listOfPopups.Add(popup);
            popup.transform.GetChild(0).GetComponent<UILabel>().text = txt;

            TweenAlpha ta = popup.GetComponent<TweenAlpha>();
            // Drops any callbacks the tween already carries, so finishing the fade only runs the
            // destroy callback added below.
            ta.onFinished.Clear();
            ta.enabled = true;
            EventDelegate.Add(ta.onFinished, () =>
            {
                // ForcedFinish may already have cleared the list, so the popup is removed only if
                // it is still there.
                if (listOfPopups.Contains(popup))
                    listOfPopups.Remove(popup);
                Destroy(popup);
            });
        }

        void Awake()
        {
            DeactivateLabel();
        }

        void Update()
        {
            // Работаем с сообщениями
            if (!labelGlobalMessage.gameObject.activeSelf)
            {
                if (listOfMessages.Count > 0)
                {
                    // Taking a message resets the timer, so each message starts its own fade-in
                    // from alpha 0.
                    labelGlobalMessage.text = listOfMessages[0];
                    listOfMessages.RemoveAt(0);
                    labelGlobalMessage.gameObject.SetActive(true);

                    currentTimer = 0f;
                }
            }
            else
            {
                // Сообщение показывается
                # region Определяем видимость текста
                if (currentTimer > showTime + fadeTime * 2)
                {
                    labelGlobalMessage.gameObject.SetActive(false);
                }
                else if (currentTimer < fadeTime)
                {
                    // Плавное появление текста
                    labelGlobalMessage.alpha = currentTimer / fadeTime;
                }
                else if (currentTimer > showTime + fadeTime)
                {
                    // Плавное пропадание текста
                    labelGlobalMessage.alpha = 1 - ((currentTimer - fadeTime - showTime) / fadeTime);
                }
                else
                {
                    // Текст просто существует, альфа-канал не пересчитывается
                    labelGlobalMessage.alpha = 1;
                }

                // Увелииваем счетчик на время кадра
                currentTimer += Time.deltaTime;

                // When another message is waiting, the timer jumps forward to 2.25 s, leaving 1 s
                // (minShowTime) at full alpha before fade-out; a message still fading in also
                // jumps straight to alpha 1.
                if (listOfMessages.Count > 0 && currentTimer < showTime + fadeTime - minShowTime)
                {
                    currentTimer = showTime + fadeTime - minShowTime;
                }

                # endregion
            }
        }

        /// <summary>
        /// Rewinds the label's alpha tween to its start and hides the label; Awake calls it so the
        /// label begins inactive and Update can take the first queued message.
        /// </summary>
        public void DeactivateLabel()
        {
            labelGlobalMessage.GetComponent<TweenAlpha>().ResetToBeginning();
            labelGlobalMessage.GetComponent<TweenAlpha>().tweenFactor = 0;
            labelGlobalMessage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Setting timeOfClear first makes InitPopup reject new popups for the next showTime
        /// seconds.
        /// </summary>
        public void ForcedFinish()
        {
            timeOfClear = Time.realtimeSinceStartup;

            foreach (GameObject item in listOfPopups)
            {
                // Skips entries that Unity already reports as destroyed.
                if (item != null)
                    Destroy(item);
            }
            listOfPopups.Clear();

            labelGlobalMessage.GetComponent<TweenAlpha>().ResetToBeginning();
            labelGlobalMessage.GetComponent<TweenAlpha>().tweenFactor = 0;
            // Applies the tween's start value at once and then disables the tween, so the label
            // does not keep animating while hidden.
            labelGlobalMessage.GetComponent<TweenAlpha>().Sample(0, true);
            labelGlobalMessage.GetComponent<TweenAlpha>().enabled = false;
            labelGlobalMessage.gameObject.SetActive(false);

            listOfMessages.Clear();
        }
    }
}
