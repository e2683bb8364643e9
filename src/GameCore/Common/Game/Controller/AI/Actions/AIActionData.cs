/*
 * Scoring data for an AI action; AIController writes the ranked score into resultPriority.
 */
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI.Actions
{
    public class AIActionData : MonoBehaviour
    {
        public int priority;
        public int priorityDispersion;
        public int interruptibility;
        [Range(0f, 1f)] public float chance = 1;
        [HideInInspector] public int resultPriority;
    }
}
