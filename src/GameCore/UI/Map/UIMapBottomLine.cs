/*
 * Bottom bar of the map. Init shows the survivor widgets and Items for survivors, and Skills for
 * every other role. While the camera follows a survivor, Update drives a heartbeat from fear on
 * every frame. It also swaps the heartbeat and eye icons when the local character is stunned or
 * dead, and puts a watching message in the top line when someone else is being observed.
 * UpdateHeartBeat advances its own phase and samples the scale tween by hand, playing a heartbeat
 * sound once per cycle.
 */
using GameCore.Common;
using GameCore.Common.AudioSystem;

using GameCore.Common.Game;
using GameCore.Data;
using GameCore.UI.Map.Abilities;

using UnityEngine;

namespace GameCore.UI.Map
{
    public class UIMapBottomLine : MonoBehaviour
    {
        public UI2DSprite sprSurvivalHeartbit;
        public UI2DSprite sprSurvivalEye;

        public UIItems Items;
        public UISkills Skills;

        public GameObject objCatchedText;
        public UIButton btnSwitch;

        public static UIMapBottomLine inst
        {
            get
            {
                return StateMachine.PanelPool.Get<UIMap>().GetComponent<UIMapBottomLine>();
            }
        }

        /// <summary>
        /// Set by the switch button and cleared in Update once the local character is neither
        /// stunned nor dead.
        /// </summary>
        public static bool isCanSwitch;

        public void Init(bool isSurvival)
        {
            objCatchedText.SetActive(isSurvival);

            sprSurvivalHeartbit.gameObject.SetActive(isSurvival);
            sprSurvivalEye.gameObject.SetActive(isSurvival);

            Items.SetActiveSafe(isSurvival);
            if (isSurvival)
                Items.Init();

            Skills.SetActiveSafe(!isSurvival);
            if (!isSurvival)
                Skills.Init();
        }

        private void Awake()
        {
            EventDelegate.Add(btnSwitch.onClick,
                              delegate
                              {
                                  AudioManager.Play(AudioList.MenuClick);
                                  isCanSwitch = true;
                                  Level.instance.cameraController.NextPlayer();
                              });
        }

        /// <summary>
        /// Beat period at full fear and at zero fear.
        /// </summary>
        const float minHeartbit = 0.25f;
        const float maxHeartbit = 2f;

        /// <summary>
        /// Beat scale: 1.3 at full fear, falling to 1.1 at zero fear.
        /// </summary>
        const float minHeartbitAmplitude = 1.3f;
        const float maxHeartbitAmplitude = 1.1f;

        bool isHeartBeat;
        /// <summary>
        /// Beat phase from 0 to 1; zero means idle.
        /// </summary>
        float currentHeartFactor;
        bool isAudioPlayed;

        void Update()
        {
            var observer = Level.instance.cameraController.currentPlayer;

            if (observer != null)
            {
                if (observer.state.role == Role.Survivor)
                {
                    // Below 0.1 fear UpdateHeartBeat is not called, so the beat phase stays where
                    // it is.
                    if (observer.state.fear.value > 0.1f)
                    {
                        // E.g. fear 0.6 gives divFactor 0.4, period 0.25 + 1.75 * 0.4 = 0.95 and
                        // scale 1.3 - 0.2 * 0.4 = 1.22.
                        var divFactor = (1f - observer.state.fear.value);

                        var heartbitTime = minHeartbit + (maxHeartbit - minHeartbit) * divFactor;
                        var heartbitAmplitude = minHeartbitAmplitude + (maxHeartbitAmplitude - minHeartbitAmplitude) * divFactor;

                        sprSurvivalHeartbit.GetComponent<TweenScale>().duration = heartbitTime;
                        sprSurvivalHeartbit.GetComponent<TweenScale>().to = Vector3.one * heartbitAmplitude;

                        // Beating goes on only while fear is below 1 and the survivor is neither
                        // hanged nor dead; otherwise the current beat finishes and then stops.
                        UpdateHeartBeat(divFactor>0 && observer.state.state.value != PlayerState.Hanged && observer.state.state.value != PlayerState.Dead);
                    }

                    // Read from the local character, not from the observed one.
                    var stunned = Level.instance.characterController.stunned;
                    var dead = Level.instance.characterController.dead;
                    var isPlayer = observer == Level.instance.characterController;

                    if(!stunned && !dead)
                    {
                        isCanSwitch = false;
                    }

                    var showEye = stunned || dead;
                    objCatchedText.SetActive(stunned && isPlayer);
                    sprSurvivalHeartbit.gameObject.SetActive(!showEye);
                    sprSurvivalEye.gameObject.SetActive(showEye);

                    if (showEye && !isPlayer)
                    {
                        // Refreshed every frame with a 0.075 timeout, so the message clears soon
                        // after the condition ends.
                        UIMapTopLine.inst.SetStatus(string.Format("Вы наблюдаете за игроком {0}", observer.state.username), 0.075f);
                    }
                }
            }
        }

        void UpdateHeartBeat(bool isState)
        {
            isHeartBeat = isState;
            // A beat in progress keeps running after isState turns false, until its phase passes
            // 1.
            if (isHeartBeat || currentHeartFactor != 0)
            {
                // E.g. a duration of 0.5 and a 0.02 frame advance the phase by 0.04.
                currentHeartFactor += Time.deltaTime / sprSurvivalHeartbit.GetComponent<TweenScale>().duration;

                if (currentHeartFactor > 1)
                {
                    if (isHeartBeat)
                    {
                        currentHeartFactor %= 1;
                    }
                    else
                    {
                        currentHeartFactor = 0;
                    }

                    isAudioPlayed = false;
                }
                else if (!isAudioPlayed && currentHeartFactor >= 0.2f)
                {
                    isAudioPlayed = true;

                    if (sprSurvivalHeartbit.gameObject.activeSelf)
                    {
                        AudioManager.Play(AudioList.HeartBit);
                        // Pitch falls as beats get longer: duration 0.25 gives 3.005 and duration
                        // 2 gives 1.01.
                        AudioManager.lastUsedSource.pitch = sprSurvivalHeartbit.GetComponent<TweenScale>().duration * -1.14f + 3.29f;
                    }
                }

                // Sampling by hand sets the scale from this phase instead of the tween's own
                // clock.
                sprSurvivalHeartbit.GetComponent<TweenScale>().Sample(currentHeartFactor, true);
            }
        }
    }
}
