/*
 * Steers the character from an on-screen joystick. Each physics step it writes the current target
 * before the base movement runs. The stick vector is rotated by the camera's yaw, so stick
 * directions follow the view, and any path is cleared so the stick overrides it.
 */
using GameCore.Data;
using GameCore.UI.Map;
using UnityEngine;

namespace GameCore.Common.Game.Controller.Player {
    public class PlayerJoystickController : MoveController {
        private UIJoyStick joystick;

        protected override void Awake() {
            joystick = UIMap.inst.joystick;
            joystick.SetActiveSafe(true);

            base.Awake();
        }

        protected override void FixedUpdate() {
            if (character == null || character.avatar == null) return;
            // While recovering, neither the stick nor the base step runs, so no Move action is
            // sent.
            if (character.state.recovery.value > 0) return;

            var pos = joystick.GetTouchPosition;
            if (pos.magnitude > 0) {
                var rot = Level.instance.cameraController.dynamicCamera.transform.eulerAngles.y;
                // The stick's y is flipped and the result rotated by the camera's y angle. A
                // target of position + dir makes the base step move by dir.
                var dir = new Point(pos.x, -pos.y).Rotate(rot);
                ClearPath();
                _currentTarget = character.state.position.value + dir;
            }
            else {
                // With the stick released and no queued ability, the target becomes the own
                // position, which gives a zero move. A queued ability keeps its path so the
                // character still walks to the target.
                if (nextAbility == null) {
                    ClearPath();
                    _currentTarget = character.state.position.value;
                }
            }

            base.FixedUpdate();
        }

        void OnDestroy() {
            // Hides the joystick when this controller is destroyed.
            joystick.SetActiveSafe(false);
            joystick = null;
        }
    }
}
