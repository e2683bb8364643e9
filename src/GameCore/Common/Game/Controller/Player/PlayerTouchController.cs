/*
 * Moves the character by taps or clicks. It adds an InputController that turns screen input into
 * Input(point) calls on this controller, and skips the base step until the character has an
 * avatar.
 */
using GameCore.Data;
using UnityEngine;

namespace GameCore.Common.Game.Controller.Player {
    public class PlayerTouchController : MoveController {
        protected override void Awake() {
            base.Awake();

            gameObject.AddComponent<InputController>();
        }

        protected override void FixedUpdate() {
            if (character == null || character.avatar == null) return;

            base.FixedUpdate();
        }
    }
}
