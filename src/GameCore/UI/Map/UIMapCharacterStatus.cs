/*
 * One survivor's icon in the top line: the name, a set of state icons of which UpdateState shows
 * the one matching currentState, and a death progress bar shown only while hanged. Init colours
 * the name and most icons, then applies the stored state and an empty progress. SwitchState and
 * UpdateProgress are then driven from the state and death streams.
 */
using UnityEngine;

using GameCore.Common.Game;
using GameCore.Data;

namespace GameCore.UI.Map
{
    public class UIMapCharacterStatus : MonoBehaviour
    {
        public GameObject stateNormal;
        public GameObject stateWounded;
        public GameObject stateStunned;
        public GameObject stateKilled;
        public GameObject stateEscaped;

        public UI2DSprite deathProgress;

        public UILabel playerName;

        /// <summary>
        /// Weight of black in the blend for the name and icon colour.
        /// </summary>
        public const float darkValuePlayer = 0f;
        public const float darkValueAI = 0.3f;

        PlayerState currentState;

        public void Init(CharController ch)
        {
            playerName.text = ch.state.shortUsername;

            float darkValue = ch.state.ai ? darkValueAI : darkValuePlayer;

            // For AI, 0.3 black plus 0.7 white gives a grey of 0.7 with alpha 1; players stay
            // white.
            playerName.color = Color.black * darkValue + Color.white * (1f - darkValue);
            stateNormal.GetComponent<UIWidget>().color =
                stateKilled.GetComponent<UIWidget>().color =
                    stateStunned.GetComponent<UIWidget>().color =
                        stateWounded.GetComponent<UIWidget>().color =
                            playerName.color;

            // currentState is still its enum default here unless SwitchState ran first.
            UpdateState();
            UpdateProgress(0);
        }

        public void SwitchState(PlayerState newState)
        {
            currentState = newState;
            UpdateState();
        }

        void UpdateState()
        {
            stateNormal.SetActive(currentState == PlayerState.Normal);
            // Adrenaline shares the wounded icon, and hanged shares the stunned icon.
            stateWounded.SetActive(currentState == PlayerState.Adrenaline || currentState == PlayerState.Wounded);
            stateStunned.SetActive(currentState == PlayerState.Stunned || currentState == PlayerState.Hanged);
            stateKilled.SetActive(currentState == PlayerState.Dead);
            stateEscaped.SetActive(currentState == PlayerState.Escaped);

            deathProgress.transform.parent.gameObject.SetActive(currentState == PlayerState.Hanged);
        }

        public void UpdateProgress(float progress)
        {
            // Moves the bar's right anchor in from full width: progress 0.25 puts it at 0.75, and
            // progress 1 puts it at 0.
            deathProgress.rightAnchor.relative = 1f - progress;
        }
    }
}
