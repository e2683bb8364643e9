/*
 * Holds the survivor and maniac action lists; each list gathers the actions on its child objects
 * when it starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI.Actions
{
    public class AIActions : MonoBehaviour
    {
        public AIActionsList survivorActions;
        public AIActionsList maniacActions;
    }

    public class AIActionsList : MonoBehaviour
    {
        [HideInInspector] public List<AIBaseAction> actions;

        private void Start()
        {
            // Highest base priority first.
            actions = GetComponentsInChildren<AIBaseAction>().OrderByDescending(act => act.priority).ToList();
        }
    }
}
