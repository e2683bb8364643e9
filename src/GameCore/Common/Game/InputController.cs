/*
 * Turns a held touch or left mouse button into move orders. Each physics step the screen point is
 * first checked against the UI, then raycast onto the "Floor" and "Objects" layers, and the hit
 * point is passed to MoveController.Input. A press that starts over UI, or whose order returns
 * true, is ignored until release, so holding the press elsewhere re-sends the target every step.
 */
using System.Linq;
using GameCore.Common.Game.Controller;
using GameCore.Data;
using GameCore.Tools;
using GameCore.UI.Map;
using UniRx;
using UnityEngine;

namespace GameCore.Common.Game {
    public class InputController : MonoBehaviour {
        private MoveController controller;

        void Awake() {
            // Needs a MoveController on the same object; PlayerTouchController adds this component
            // to its own.
            controller = GetComponent<MoveController>();
        }

        private bool ignoreInputs = false;
        private bool continuous = false;

        void FixedUpdate() {
            if (Input.touchSupported) {
                TouchInput();
            }
            else {
                MouseInput();
            }
        }

        private void TouchInput() {
            if (!Input.touches.Any()) {
                ignoreInputs = false;
                continuous = false;
                return;
            }
            if (ignoreInputs) return;
            // Only the first touch is read.
            var touch = Input.touches.First();
            Check(touch.position);
        }

        private void MouseInput() {
            if (!Input.GetMouseButton(0)) {
                ignoreInputs = false;
                continuous = false;
                return;
            }
            if (ignoreInputs) return;
            Check(Input.mousePosition);
        }

        private void Check(Vector3 input) {
            // A UI hit blocks the rest of the press.
            if (UICamera.Raycast(input)) {
                ignoreInputs = true;
                return;
            }
            var ray = Camera.main.ScreenPointToRay(input);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, LayerMask.GetMask("Floor", "Objects"))) {
                var pos = hit.point.ConvertTopDownTo2D();
                var success = controller.Input(pos);
                continuous = true;
                // True means stunned or recovering, so the press stops sending orders.
                if (success) ignoreInputs = true;
            }
        }
    }
}
