/*
 * Each physics step, moves this object onto the target character and sets its yaw to the
 * character's rotation plus 90 degrees. Nothing happens while the target is unset or destroyed.
 */
using UnityEngine;

namespace GameCore.Common.Game {
    public class FollowPlayerController : MonoBehaviour {
        public CharController target;

        void FixedUpdate() {
            if (!target) return;
            transform.position = target.transform.position;
            var euler = transform.localEulerAngles;
            euler.y = target.state.rotation.value + 90;
            transform.localEulerAngles = euler;
        }
    }
}
