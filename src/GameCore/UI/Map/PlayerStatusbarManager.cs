/*
 * Places ability buttons and a self status bar under anchor, each one following a map object on
 * screen. Targets are registered with InitTarget, and InitPlayer subscribes to a player's ability
 * checks. CheckAbility ignores results for unregistered targets. It sends a successful Heal or
 * Free on the camera's player to that player's status bar, and otherwise shows the result on a
 * per-target, per-ability button when the checking player is the one given to SetCurrentPlayer.
 * Reset destroys every created object, clears the lookups and drops the subscriptions.
 */
using System.Collections.Generic;
using GameCore.Common.Game;
using GameCore.Common.Game.Abilities;
using GameCore.Data;

using GameCore.UI.Common.Gizmos;
using GameCore.UI.Map.Abilities;

using GameCore.UI.Prefab;

using UnityEngine;

namespace GameCore.UI.Map
{
    public class PlayerStatusbarManager : MonoBehaviour
    {
        public Transform anchor;

        public static PlayerStatusbarManager inst
        {
            get
            {
                return UIMap.inst.GetComponent<PlayerStatusbarManager>();
            }
        }

        private UIStatusBarPlayer currentPlayerStatusBar;
        private PlayerObject currentPlayer;

        private Dictionary<PlayerObject, GameObject> dictOfBars = new Dictionary<PlayerObject, GameObject>();
        /// <summary>
        /// Screen objects of registered targets, keyed by unique ID; GetAbility attaches buttons to
        /// their transforms.
        /// </summary>
        private Dictionary<string, GameObject> dictOfTargets = new Dictionary<string, GameObject>();
        /// <summary>
        /// Buttons keyed by ability id followed by target ID, e.g. id Heal and target ID 7 give the
        /// key Heal7.
        /// </summary>
        private Dictionary<string, UIAbilityButton> dictOfAbilities = new Dictionary<string, UIAbilityButton>();
        private readonly ConnectionCollector tails = new ConnectionCollector();

        public void Reset()
        {
            // Unity's Destroy is deferred, so the children are only gone at the end of this frame.
            foreach (Transform child in anchor)
            {
                Destroy(child.gameObject);
            }

            dictOfBars.Clear();
            dictOfTargets.Clear();
            dictOfAbilities.Clear();
            currentPlayerStatusBar = null;
            tails.Dispose();
        }

        public void InitTarget(IMapObject target, GameObject gameObject)
        {
            // Dictionary.Add throws on a duplicate ID, so each target can be registered only once
            // between resets.
            dictOfTargets.Add(target.GetUniqueID(), gameObject);
        }

        UIAbilityButton GetAbility(IMapObject target, BaseAbility ability, bool active=true)
        {
            var uid = target.GetUniqueID();
            var key = ability.ability.id + uid;

            // Reuses an existing button, so repeated checks update one button instead of adding
            // more.
            if (dictOfAbilities.ContainsKey(key))
            {
                return dictOfAbilities[key];
            }

            var ch = NGUITools.AddChild(anchor.gameObject, PrefabCollection.GetPrefab<UIAbilityButton>()).GetComponent<UIAbilityButton>();

            ch.Init(target, ability, active);
            // The indexer throws unless the target was registered through InitTarget; CheckAbility
            // checks this before calling.
            ch.GetComponent<UIFollowTarget>().target = dictOfTargets[uid].transform;
            ch.GetComponent<UIFollowTarget>().enabled = true;

            dictOfAbilities.Add(key, ch);
            return dictOfAbilities[key];
        }

        public void SetCurrentPlayer(PlayerObject player)
        {
            currentPlayer = player;
        }

        public void InitPlayer(PlayerObject player)
        {
            // The subscription is kept in tails so that Reset ends it.
            player.abilityStream.Listen(checkResult => CheckAbility(checkResult, player),Priority.Normal).AddTo(tails);
        }

        private void CheckAbility(AbilityCheckResult checkResult, PlayerObject player)
        {
            var ability = checkResult.ability;
            var target = checkResult.target;
            var result = checkResult.result;

            if (!dictOfTargets.ContainsKey(target.GetUniqueID()))
                return;

            // This runs for every player, not only the current one, so a successful self Heal or
            // Free always reaches the status bar.
            if (result && CheckSelfAbility(ability))
                return;

            // Buttons are shown only for checks made by the player given to SetCurrentPlayer;
            // failed self checks also arrive here.
            if (player == currentPlayer)
            {
                GetAbility(target, ability).UpdateState(result);
            }
        }

        bool CheckSelfAbility(BaseAbility ability)
        {
            // Only abilities aimed at the camera's current player count as self abilities.
            if (ability.target != Level.instance.cameraController.currentPlayer.playerObject)
                return false;

            // The id comparison ignores case.
            if (string.Compare(ability.ability.id, "Heal", true) == 0)
            {
                UpdateCurrentPlayerStatusBar(ability);
                return true;
            }

            if (string.Compare(ability.ability.id, "Free", true) == 0)
            {
                UpdateCurrentPlayerStatusBar(ability);
                return true;
            }

            return false;
        }

        void UpdateCurrentPlayerStatusBar(BaseAbility ability)
        {
            // Created on first use and kept until Reset, which nulls it after destroying anchor's
            // children.
            if (currentPlayerStatusBar == null)
            {
                currentPlayerStatusBar = PrefabObject.InstantiatePrefab("ObjectStatusbarPlayer", anchor).GetComponent<UIStatusBarPlayer>();
                currentPlayerStatusBar.GetComponent<UIFollowTarget>().target = Level.instance.cameraController.currentPlayer.transform;
                currentPlayerStatusBar.GetComponent<UIFollowTarget>().enabled = true;
            }

            currentPlayerStatusBar.UpdateStatus(ability);
        }
    }
}
