/*
 * Top line of the map: survivor status icons, a generator counter, a timed status line and a queue
 * of info messages. Init resets everything, then adds survivors from the end of Level.listOfChars,
 * shows the generator count, subscribes to its changes and starts the minimap. Subscriptions go
 * into tails, and Reset drops them. Update times out the status line and plays queued info
 * messages one at a time, fading each in and out. The status line takes priority over the info
 * line.
 */
using System.Collections.Generic;
using System.Linq;

using GameCore.Common;
using GameCore.Common.AudioSystem;
using GameCore.Common.Game;
using GameCore.Common.Game.Objects;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;
using GameCore.UI.Common;

using GameCore.UI.Map.Minimap;

using GameCore.UI.Prefab;

using Galvaro.Tools;

using UnityEngine;

namespace GameCore.UI.Map
{
    public class UIMapTopLine : MonoBehaviour
    {
        public UnityEngine.GameObject anchor;

        public UILabel generatorCounter;
        public GameObject exitsOpenedMessage;

        public UILabel labelStateLine;
        public UILabel labelInfoLine;

        public GalvaroSimpleButton btnFinishForce;

        public static UIMapTopLine inst
        {
            get
            {
                return StateMachine.PanelPool.Get<UIMap>().GetComponent<UIMapTopLine>();
            }
        }

        /// <summary>
        /// Horizontal spacing between survivor icons.
        /// </summary>
        const float divPos = 180;

        private Dictionary<CharController, UIMapCharacterStatus> dictOfCharacters = new Dictionary<CharController, UIMapCharacterStatus>();

        private readonly ConnectionCollector tails = new ConnectionCollector();

        void Awake()
        {
            EventDelegate.Add(btnFinishForce.onClick,
                              delegate
                              {
                                  // The keys are copied to a list first, so the loop does not
                                  // enumerate the dictionary itself while repairs run.
                                  foreach (var key in GeneratorController.generators.Keys.ToList())
                                  {
                                      GeneratorController.generators[key].ForceRepair();
                                  }
                              });
        }

        public void Init()
        {
            Reset();

            // Starts at Count minus 4, so it covers the last four characters, e.g. Count 6 gives
            // indices 2 to 5; AddSurvivor skips non-survivors.
            for (int i = Level.listOfChars.Count - 1 - 3; i < Level.listOfChars.Count; i++)
            {
                AddSurvivor(Level.listOfChars[i]);
            }

            SetGeneratorsCount(GameLogic.generatorsLeft.value);

            // Later changes go through ChangeGeneratorsCount, so each one is compared with the
            // previous value.
            GameLogic.generatorsLeft.ListenUpdates(ChangeGeneratorsCount,Priority.Normal).AddTo(tails);

            UIMinimap.instance.Init(Level.instance.characterController.playerObject);
        }

        public void Reset()
        {
            dictOfCharacters.Clear();

            foreach (Transform child in anchor.transform)
            {
                Destroy(child.gameObject);
            }

            SetStatus(string.Empty);

            tails.Dispose();
            UIMinimap.instance.Reset();
        }

        public void AddSurvivor(CharController survivor)
        {
            if (survivor.state.role != Role.Survivor)
                return;

            UIMapCharacterStatus st = NGUITools.AddChild(anchor, PrefabCollection.GetPrefab<UIMapCharacterStatus>()).GetComponent<UIMapCharacterStatus>();

            st.Init(survivor);
            // Placed by how many icons already exist, so the third survivor sits at x 360.
            st.transform.localPosition = Vector3.right * divPos * dictOfCharacters.Count;

            dictOfCharacters.Add(survivor, st);

            survivor.state.state.Bind(val =>
                                          {

                                              // Reset clears the dictionary, so callbacks that
                                              // arrive afterwards are ignored.
                                              if (!dictOfCharacters.ContainsKey(survivor))
                                                  return;

                                              dictOfCharacters[survivor].SwitchState(val);

                                          },Priority.Normal).AddTo(tails);

            survivor.playerObject.deathStream.Listen(
                val =>
                    {
                        if (!dictOfCharacters.ContainsKey(survivor))
                            return;

                        dictOfCharacters[survivor].UpdateProgress(val);
                    },Priority.Normal).AddTo(tails);
        }

        private int _last;

        public void SetGeneratorsCount(int value)
        {
            // Kept so that ChangeGeneratorsCount can tell repairs from breakages.
            _last = value;
            if (value <= 0)
            {
                // The zero is wrapped in an NGUI colour tag.
                generatorCounter.text = "[00FF00]0";
            }
            else
            {
                generatorCounter.text = value.ToString();
            }
            // The counter hides and the exits message shows once no generators are left.
            GameTools.SetObjActive(generatorCounter.transform.parent.gameObject, value > 0);
            GameTools.SetObjActive(exitsOpenedMessage, value <= 0);
        }

        public void ChangeGeneratorsCount(int value)
        {
            // A drop means a generator was repaired and a rise means one was broken; the count is
            // updated either way.
            if (Level.isReadyToShowMessages)
            {
                if (value < _last)
                {
                    UIDialogs.listOfMessages.Add("[A9F688FF]Генератор починен");
                    AudioManager.Play(AudioList.GoodEvent);
                }
                else if (value > _last)
                {
                    UIDialogs.listOfMessages.Add("[F43D3DFF]Маньяк сломал один из генераторов");
                }
            }

            // This must run after the comparison, because it overwrites _last.
            SetGeneratorsCount(value);
        }

        /// <summary>
        /// Seconds left before the status line clears itself; zero means it stays.
        /// </summary>
        float _time;
        /// <summary>
        /// Non-empty text fades the line in and empty text fades it out; a time of 0 keeps the text
        /// until it is cleared.
        /// </summary>
        public void SetStatus(string text, float time = 0)
        {
            if (!string.IsNullOrEmpty(text))
            {
                labelStateLine.text = text;
                labelStateLine.GetComponent<TweenAlpha>().PlayForward();
            }
            else
            {
                labelStateLine.GetComponent<TweenAlpha>().PlayReverse();
            }
            _time = time;
        }

        public class InfoTextClass
        {
            public string text;
            public float timer;
            public bool isInProcess;

            public float timerFade = 0.25f;

            public InfoTextClass(string txt, float tmr)
            {
                text = txt;
                timer = tmr;
            }

            /// <summary>
            /// currentTimer is the time remaining: alpha rises over the first timerFade seconds and
            /// falls over the last. With timer 3, 2.9 left gives 0.4, 1.5 left gives 1 and 0.1 left
            /// gives 0.4.
            /// </summary>
            public float calculateAlpha(float currentTimer)
            {
                if (currentTimer <= 0f) return 0f;

                if (currentTimer < timerFade)
                {
                    return currentTimer / timerFade;
                }

                float localTimer = timer - currentTimer;

                if (localTimer < timerFade)
                {
                    return localTimer / timerFade;
                }

                return 1f;
            }
        }

        /// <summary>
        /// Pending messages; the message on screen stays at index 0 until it ends.
        /// </summary>
        private List<InfoTextClass> listOfInfo = new List<InfoTextClass>();
        private InfoTextClass currentInfo;

        private float _timeInfo;
        public void SetInfo(string text, float time = 3.0f)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Empty text ends the current message on the next Update instead of being queued.
                _timeInfo = 0;
            }
            else
            {
                listOfInfo.Add(new InfoTextClass(text, time));
            }
        }

        void Update()
        {
            if (_time > 0)
            {
                _time -= Time.deltaTime;
                if (_time <= 0)
                {
                    SetStatus(string.Empty);
                }
            }
            _timeInfo -= Time.deltaTime;
            // When time runs out, a frame at alpha 0 either starts the head message or drops the
            // finished one, so messages are at least one frame apart.
            if (_timeInfo <= 0)
            {
                labelInfoLine.alpha = 0f;
                if (currentInfo == null)
                {
                    if (listOfInfo.Count > 0)
                    {
                        currentInfo = listOfInfo[0];
                        _timeInfo = currentInfo.timer;
                        labelInfoLine.text = currentInfo.text;
                    }
                }
                else
                {
                    if (listOfInfo.Contains(currentInfo))
                        listOfInfo.Remove(currentInfo);
                    currentInfo = null;
                }
            }
            else
            {
                // When more messages are waiting, the current one is cut down to its fade-out
                // time.
                if (listOfInfo.Count > 1 && _timeInfo > listOfInfo[0].timerFade)
                {
                    _timeInfo = listOfInfo[0].timerFade;
                }
                labelInfoLine.alpha = listOfInfo[0].calculateAlpha(_timeInfo);
            }
            // The info line shows only while the status line is almost invisible.
            GameTools.SetObjActive(labelInfoLine.gameObject, labelStateLine.alpha < 0.05f);

            // A visible status line discards the whole info queue.
            if (labelStateLine.alpha > 0.05f)
            {
                currentInfo = null;
                listOfInfo.Clear();
                _timeInfo = 0f;
            }
        }
    }
}
