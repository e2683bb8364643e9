/*
 * In-memory tagged log with a panel to browse it. The static Log method can be called at any time
 * without the panel and keeps entries in a list capped at 2001. It can also echo an entry to
 * NGUIDebug when a PlayerPrefs setting is on. Each tag button calls Init, which rebuilds one label
 * from the newest matching entries and then shows the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galvaro.Tools;
using GameCore.Common;
using GameCore.Tools;
using GameCore.Data;

namespace GameCore.UI
{
    public class UILogList : MonoBehaviour, GameCore.UI.Common.UIRootNode
    {
        /// <summary>
        /// All is only a filter meaning every tag; None is the default tag for entries.
        /// </summary>
        public enum Tag
        {
            All,
            None,
            Purchase,
            Request,
        }

        public class LogClass
        {
            public string text;
            public DateTime time;
            public Tag tag = Tag.None;

            public LogClass(string txt)
            {
                text = txt;
            }
            public LogClass(string txt, Tag newTag)
            {
                text = txt;
                tag = newTag;
            }

            public string value
            {
                get
                {
                    // Formats as e.g. "[Purchase] - bought item".
                    return "[" + tag.ToString() + "] - " + text;
                }
            }
        }

        public UILabel labelForLogs;
        public UIScrollView scroll;
        public GalvaroSimpleButton btnBack;
        public GalvaroSimpleButton btnTagAll;
        public GalvaroSimpleButton btnTagNone;
        public GalvaroSimpleButton btnTagPurchase;
        public GalvaroSimpleButton btnTagRequests;

        public static UILogList instance
        {
            get
            {
                return GameCore.Common.StateMachine.PanelPool.Get<UILogList>();
            }
        }

        // можно переключать в настройках игры
        public static bool isShowLogsOnDisplay
        {
            get
            {
                // Stored as an int, where 1 means on; any other value, or no key, means off.
                return PlayerPrefs.GetInt("isShowLogsOnDisplay", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(
                    "isShowLogsOnDisplay",
                    value ? 1 : 0
                );
            }
        }

        public static List<LogClass> listOfLogs = new List<LogClass>();

        static public void Log(string textValue, Tag tagValue = Tag.None, bool isShow = false)
        {
            LogClass log = new LogClass(textValue, tagValue);

            // Echoing needs both the isShow argument and the saved setting; the entry is stored
            // either way.
            if (isShow)
            {
                if (isShowLogsOnDisplay)
                {
                    NGUIDebug.Log(log.value);
                }
            }

            // The check runs before the add, so the list holds at most 2001: at 2001 the oldest
            // entry is dropped, then one is added.
            if (listOfLogs.Count > 2000)
            {
                listOfLogs.RemoveAt(0);
            }
            listOfLogs.Add(log);
        }

        void Awake()
        {
            EventDelegate.Add(btnBack.onClick, () =>
            {
                GameTools.SetObjActive(this.gameObject, false);
            });

            EventDelegate.Add(btnTagAll.onClick, () =>
            {
                Init(Tag.All);
            });

            EventDelegate.Add(btnTagNone.onClick, () =>
            {
                Init(Tag.None);
            });

            EventDelegate.Add(btnTagPurchase.onClick, () =>
            {
                Init(Tag.Purchase);
            });

            EventDelegate.Add(btnTagRequests.onClick, () =>
            {
                Init(Tag.Request);
            });

        }

        public void Init(Tag tagValue)
        {
            string str = string.Empty;

            int logCounter = 0;

            // Walks from the newest entry, so the newest shows at the top.
            for (int i = listOfLogs.Count - 1; i >= 0; i--)
            {
                LogClass log = listOfLogs[i];

                if (tagValue != Tag.All && log.tag != tagValue)
                {
                    continue;
                }

                logCounter++;
                // The bracketed number is the entry's current list index, which shifts down as the
                // oldest entries are dropped.
                str += "[_" + i + "_] " + log.value + "\n\n";

                // The counter is checked after it is incremented, so at most 251 entries are
                // shown.
                if (logCounter > 250)
                {
                    break;
                }
            }

            labelForLogs.text = str;
            labelForLogs.UpdateNGUIText();
            // Scroll resets after the text and layout update, so it matches the new label size.
            scroll.ResetPosition();

            GameTools.SetObjActive(this.gameObject);
        }
    }
}
