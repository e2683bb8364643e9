/*
 * Root map panel, taken from the state machine's panel pool; the other map components find their
 * siblings on it. Set prepares a round for a role. It hides the main panel, initialises the top
 * and bottom lines, resets the fade and joystick, shows the role text on the prepare panel and
 * plays its fade, and the end of that fade swaps to the main panel. Awake wires the exit and
 * camera buttons, and TweenLight fades the fadeout sprite in.
 */
using System.Linq;

using GameCore.Common;
using GameCore.Common.AudioSystem;
using GameCore.Data;

using GameCore.UI.Prefab;
using GameCore.UI.Common;

using Galvaro.Tools;

using UnityEngine;

namespace GameCore.UI.Map
{
    public class UIMap : MonoBehaviour, UIRootNode
    {
        public GameObject panelPrepare;
        public UILabel labelPrepare;
        public GameObject panelMain;

        public Transform trAudioPointer;
        public UIButton btnExit;
        public UIButton btnCamera;

        public UIJoyStick joystick;

        public UI2DSprite flashbang;
        public UI2DSprite fadeout;

        public static UIMap inst
        {
            get
            {
                return StateMachine.PanelPool.Get<UIMap>();
            }
        }

        /// <summary>
        /// Total prepare fade time, e.g. a delay of 1 and a duration of 2 give 3.
        /// </summary>
        public static float GetTimerBeforeStart()
        {
            var tweenAlpha = inst.labelPrepare.transform.parent.GetComponent<TweenAlpha>();
            return tweenAlpha.delay + tweenAlpha.duration;
        }

        public void Set(Role plRole)
        {
            panelMain.SetActive(false);
            // The main panel starts almost transparent before its own fade plays.
            panelMain.GetComponent<UIPanel>().alpha = 0.02f;
            
            UIMapTopLine.inst.Init();
            UIMapBottomLine.inst.Init(plRole == Role.Survivor);

            fadeout.alpha = 0;

            joystick.Reset();

            panelPrepare.SetActive(true);

            labelPrepare.text = (plRole == Role.Survivor) ? "Прячься! Найди выход!" : "Убей всех жертв!";

            var tweenAlpha = labelPrepare.transform.parent.GetComponent<TweenAlpha>();

            EventDelegate.Callback start = delegate
            {
                panelMain.SetActive(true);
                panelPrepare.SetActive(false);
                panelMain.GetComponent<TweenAlpha>().PlayFormStart();
            };

            // The finish callback is added only once, so calling Set every round does not stack
            // copies of it.
            if (tweenAlpha.onFinished.Count == 0)
            {
                EventDelegate.Add(tweenAlpha.onFinished, start);
            }

            tweenAlpha.PlayFormStart();
        }

        private void Awake()
        {
            EventDelegate.Add(btnExit.onClick,
                              delegate
                              {
                                  ActionManager.GameInput(ActionManager.GameAction.Quit);
                                  // Quit is reported before the state change leaves the map.
                                  StateMachine.State = StateMachine.GameState.MainMenu;
                              });

            EventDelegate.Add(btnCamera.onClick, delegate { oldCamera = !oldCamera; });
        }

        /// <summary>
        /// Static, so the toggle persists across panel instances; it starts true.
        /// </summary>
        public static bool oldCamera = true;

        public void TweenLight(float duration)
        {
            // Each call adds a new tween component, and the finish handler destroys it so that
            // repeated calls do not pile up components.
            var tween = fadeout.gameObject.AddComponent<TweenAlpha>();

            tween.from = 0;
            tween.to = 1;
            tween.duration = duration;

            tween.PlayFormStart();

            tween.AddOnFinished(delegate { Destroy(tween); });
        }
    }
}
