/*
 * Base for AI actions: the controller calls Init and Check to score a template, then Init, Check
 * and Prepare on the clone it runs, followed by Step and Process on each fixed tick until finished
 * turns true. By default an action accepts any situation, never finishes and does nothing. Helpers
 * reach the controller's memory and the player's items and abilities.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI.Actions
{
    public class AIBaseAction : AIActionData
    {
        [HideInInspector] public AIController controller;

        /// <summary>
        /// False by default, so an action that does not override it runs until a higher-scoring,
        /// more interruptible action replaces it.
        /// </summary>
        public virtual bool finished
        {
            get { return false; }
        }

        public PlayerObject player
        {
            get { return controller.character.playerObject; }
        }

        protected bool isMoving
        {
            get { return controller.followingPath; }
        }

        protected bool isBlocked
        {
            // True when the player did not move on its last update.
            get { return !player.moved.value; }
        }

        protected float visionDistance
        {
            get { return player.data.visionDistance; }
        }

        public virtual void Init(AIController controller)
        {
            this.controller = controller;
        }

        public void Step(float delta)
        {
        }

        public virtual bool Check()
        {
            return true;
        }

        public virtual void Prepare()
        {
        }

        public virtual void Process()
        {
        }

        /// <summary>
        /// For a player with lastSeen set, memory's last-seen position within the given actuality
        /// is used; every other case takes the live position.
        /// </summary>
        protected Point GetPosition(IMapObject target, bool lastSeen, float lastSeenActuality = -1)
        {
            if (target is PlayerObject && lastSeen)
                return controller.memory.GetLastSeenPosition((PlayerObject) target, lastSeenActuality);

            return target.GetPosition();
        }

        protected bool IsFound(IMapObject target)
        {
            return controller.memory.IsFound(target);
        }

        protected bool IsComplete(IMapObject target)
        {
            return controller.memory.IsComplete(target);
        }

        protected bool HasItem<T>() where T : BaseItem
        {
            return GetItem<T>() != null;
        }

        protected BaseItem GetItem<T>() where T : BaseItem
        {
            return player.GetItem<T>();
        }

        protected T NextAbility<T>(IMapObject target) where T : BaseAbility
        {
            // A null result means the player lacks the ability, and no input is sent; otherwise
            // the ability and its target are passed to the controller.
            var ability = player.GetAbility<T>(false);

            if (ability == null) 
                return null;

            controller.Input(ability, target);
            return ability;
        }

        protected bool UseItem<T>() where T : BaseItem
        {
            return UseItem(GetItem<T>());
        }
        
        /// <summary>
        /// Returns false for a null item, so callers can pass a missing item without checking.
        /// </summary>
        protected bool UseItem(BaseItem item)
        {
            if (item == null) return false;
            item.Apply();
            return true;
        }
    }
}
