/*
 * Level-up panel that shows one character slot and animates its parts in staggered stages.
 * InitTween rewinds a tween and replays it with duration tweensDuration and delay tweensDelay ×
 * stage plus any extra delay. Init chooses the survivor or maniak slot by checking whether the id
 * is in CharactersStorage.charactersSurvivals, starts the panel tweens and activates the panel.
 */
using GameCore.Common.AudioSystem;
using static GameCore.Common.StateMachine;
using GameCore.Data;
using GameCore.UI.Common;
using Galvaro.Tools;
using UnityEngine;

namespace GameCore.UI.LevelUp
{
    public class UILevelUp : MonoBehaviour, UIRootNode
    {
        public const float tweensDuration = 0.45f;
        public const float tweensDelay = 0.4f;

        public TweenAlpha backgroundTA;
        public TweenScale buttonTS;
        public UILevelUp_Character characterSurvival;
        public UILevelUp_Character characterManiak;
        public GalvaroSimpleButton btnClose;
        public GalvaroWidgetPositioner positioner;

        public static UILevelUp instance { get { return PanelPool.Get<UILevelUp>(); } }

        /// <summary>
        /// Example: stage 6 gives a delay of 0.4 × 6 = 2.4 s, and the tween then runs for 0.45 s.
        /// </summary>
        public static void InitTween(UITweener tw, int stage, float additionalDelay = 0)
        {
            GalvaroTweensAnimator.SetNull(tw);

            tw.duration = tweensDuration;
            tw.delay = tweensDelay * stage + additionalDelay;
            GalvaroTweensAnimator.PlayFormStart(tw);

            // The wind sound is tied only to the close button's tween and starts after the same
            // delay, so it plays when the button appears.
            if (tw == instance.buttonTS)
            {
                AudioManager.Play(AudioList.WindowOpenWind, tw.delay);
            }
        }

        void Awake()
        {
            EventDelegate.Add(btnClose.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                Hide();
            });
        }

        public void Init(int characterId)
        {
            AudioManager.Play(AudioList.NewLevel, 0.2f);

            // Background at 0 s, content scale at 0.8 s and close button at 2.4 s; the character
            // slot adds its own stages 1 and 2 in between.
            InitTween(backgroundTA, 0);
            InitTween(positioner.GetComponent<TweenScale>(), 2);
            InitTween(buttonTS, 6);

            if (CharactersStorage.charactersSurvivals.Contains(characterId))
            {
                characterSurvival.Init(characterId);
                characterManiak.Hide();
            }
            else
            {
                characterSurvival.Hide();
                characterManiak.Init(characterId);
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// The positioner is recalculated every frame while the panel is active.
        /// </summary>
        void Update()
        {
            // Просто вызываем пересчет позиции
            positioner.ForceUpdate();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
