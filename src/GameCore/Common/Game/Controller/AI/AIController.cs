/*
 * Drives a bot character: once the level is ready it builds a perception memory, then on each
 * fixed tick it drops expired minimap notifications, runs the current action and periodically
 * scores the role's actions to pick a new one. The winning template is cloned under this object,
 * and a running action is replaced only when a rival beats both its priority and its
 * interruptibility. While idle, the bot waits out a random reaction delay, and memory is refreshed
 * every 0.15 seconds before any choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore.Common.Game.Controller.AI;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI
{
    public class AIController : MoveController
    {
        public AI.Tools.AIMemory memory;
        public AI.Actions.AIBaseAction action;

        /// <summary>
        /// Notifications received from the player's stream; an entry is removed at the start of a
        /// tick once its time falls below zero.
        /// </summary>
        public List<MinimapNotification> notifications = new List<MinimapNotification>();

        public float reactionTimeMin;
        public float reactionTimeMax;

        /// <summary>
        /// Seconds an idle bot still waits before choosing again, counted down in steps of
        /// updateDelay.
        /// </summary>
        private float reaction;
        private bool inited;

        private float actionCheckTime;
        private static float actionCheckDelay = 0.5f;

        private float updateTime;
        private static float updateDelay = 0.15f;

        public void Init()
        {
            memory = new AI.Tools.AIMemory(character.playerObject, character.playerObject.data.visionDistance);
            memory.Analyze();

            //Parameter of reaction. Say, fast or slow AI.
            reactionTimeMin = 0.3f;
            reactionTimeMax = 1f;

            // Each incoming notification is queued for AICheckTargetAction and also fed to memory,
            // so the info on its target is updated.
            character.playerObject.notifications.addStream.Listen(notification =>
            {
                notifications.Add(notification);
                memory.UpdateInfo(notification.target);
            }, Priority.Normal);

            inited = true;
        }

        protected override void FixedUpdate()
        {
            // Before the match starts nothing runs here, not even base movement.
            if (character.playerObject.timeBeforeStartGame > 0) return;

            if (!inited)
            {
                // Init waits for the level, and the frame that calls it does no other work.
                if (Level.instance.inited)
                    Init();

                return;
            }

            for (var i = 0; i < notifications.Count; i++)
            {
                var notif = notifications[i];

                if (notif.time < 0)
                {
                    notifications.Remove(notif);
                    // Stepping back keeps the element that shifted into this slot from being
                    // skipped.
                    i--;
                }
            }

            if (action != null && action.finished)
            {
                // A finished action is removed before stepping, so it never gets another Process
                // call.
                DestroyAction();
            }

            if (action != null)
            {
                action.Step(Time.deltaTime);
                action.Process();
            }

            updateTime -= Time.deltaTime;

            if (updateTime <= 0)
            {
                updateTime = updateDelay;
                memory.Step(updateDelay);
                memory.Fill(character.state.position.value);

                if (action == null)
                {
                    reaction -= updateDelay;

                    // This early return only happens on memory ticks: with a reaction of 0.5 the
                    // idle bot skips three ticks (0.35, 0.2, 0.05) and goes on at the fourth
                    // (-0.1).
                    if (reaction > 0)
                        return;
                }
            }

            actionCheckTime -= Time.deltaTime;

            if (actionCheckTime <= 0)
            {
                // Jittered interval: a draw of 10 gives 0.5 * (0.9 + 0.1) = 0.5 s, and a draw of 0
                // gives 0.45 s.
                actionCheckTime = actionCheckDelay * (0.9f + level.levelData.random.Next(20) * 0.01f);
                CheckAction();
            }

            base.FixedUpdate();
        }

        protected void CheckAction()
        {
            var actions = GetActions();

            actions.ForEach(act =>
            {
                act.Init(this);
                // Randomised score around the base priority: priority 50, dispersion 5 and a draw
                // of 3 give 50 - 5 + 3 = 48. An action whose Check fails scores 0.
                var priority = act.priority - act.priorityDispersion + level.levelData.random.Next(act.priorityDispersion * 2);
                act.resultPriority = act.Check() ? priority : 0;
            });

            // Actions are grouped by score, and one entry of the top-scoring group is taken via
            // Random.
            var bestAction = actions.GroupBy(act => act.resultPriority)
                .OrderByDescending(act => act.Key).First().Random();

            // The challenger's randomised score is compared to the running action's base priority,
            // and its interruptibility must be strictly higher.
            if (action == null ||
                (bestAction != null &&
                bestAction.resultPriority > action.priority &&
                    bestAction.interruptibility > action.interruptibility)
            )
            {
                DestroyAction();
                // The list entries are shared templates that every scoring pass reinitialises, so
                // the chosen one is cloned to give the running action its own state; Check then
                // fills its target before Prepare.
                action = Instantiate(bestAction, transform);
                action.name = bestAction.name;
                action.Init(this);
                action.Check();
                action.Prepare();
            }
        }

        private void DestroyAction()
        {
            if (action == null)
                return;

            Stop();
            Destroy(action.gameObject);
            action = null;
            // The reaction time is drawn anew from the min/max range, so the bot waits it out once
            // idle before choosing again.
            reaction = UnityEngine.Random.Range(reactionTimeMin, reactionTimeMax);
        }

        protected virtual List<AI.Actions.AIBaseAction> GetActions()
        {
            // Any role other than Survivor gets the maniac list.
            return character.state.role == Role.Survivor ? level.levelData.aiActions.survivorActions.actions : level.levelData.aiActions.maniacActions.actions;
        }
    }
}
