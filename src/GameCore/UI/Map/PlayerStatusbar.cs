/*
 * Labels a player's bar with the username, coloured by role, and keeps the UIFollowTarget offset
 * above the player, lower for the maniac than for every other role. Init must run before
 * FixedUpdate, because FixedUpdate reads the player's role on each physics step.
 */
using GameCore.Data;
using GameCore.UI.Common.Gizmos;
using UnityEngine;

namespace GameCore.UI.Map
{
    public class PlayerStatusbar : MonoBehaviour
    {
        public UILabel username;

        private PlayerObject player;
        private UIFollowTarget followValue;

        /// <summary>
        /// Fetched from the same object on first use and cached.
        /// </summary>
        private UIFollowTarget follow
        {
            get
            {
                if (followValue == null)
                {
                    followValue = gameObject.GetComponent<UIFollowTarget>();
                }

                return followValue;
            }
        }

        public void Init(PlayerObject pl)
        {
            player = pl;
            // Enables the component at the same moment player is set, which FixedUpdate needs.
            enabled = true;
            username.text = player.state.username;
            // Survivors get the second colour; every other role gets the first.
            username.color = player.state.role != Role.Survivor ? new Color(0.71f, 0.15f, 0.19f) : new Color(0.11f, 0.71f, 0.24f);
        }

        private void FixedUpdate()
        {
            if (player.state.role == Role.Maniac)
            {
                follow.relativePosition = Vector3.up * 100;
            }
            else
            {
                follow.relativePosition = Vector3.up * 150;
            }
        }
    }
}
