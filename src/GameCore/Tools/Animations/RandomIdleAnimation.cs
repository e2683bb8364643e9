/*
 * Replays the Animator's Idle state at random moments: Postpone schedules Animate 5 to 20 seconds
 * ahead through Invoke, and every Animate call schedules the next one, so the cycle keeps going
 * until the animator reference is cleared.
 */
using UnityEngine;

namespace GameCore.Tools.Animations
{
    public class RandomIdleAnimation : MonoBehaviour
    {
        void Awake()
        {
            animator = GetComponent<Animator>();            
            Postpone();
        }

        void OnDestroy()
        {
            animator = null;
        }

        void Postpone()
        {
            Invoke("Animate", Random.Range(5f, 20f));
        }

        void Animate()
        {
            if (animator == null) return;

            animator.Play("Idle");
            Postpone();
        }

        private Animator animator;
    }
}
