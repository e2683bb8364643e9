/*
 * Counts down two per-player scream timers by the frame delta and fires a scream when one runs
 * out. The pain timer runs only while the player is Wounded. The fear timer runs only while fear
 * is above the low level. Hanged players skip both.
 */
using GameCore.Common;
using GameCore.Data;
using UnityEngine;

namespace GameCore.Server.Game.Actions
{
	public static class ScreamAction
	{
		public static void Step(PlayerObject target, float delta)
		{
			if (target.state.state.value == PlayerState.Hanged) {
				return;
			}
			if (target.state.state.value == PlayerState.Wounded) {
				if (target.timeBeforeScreamPain >= delta) {
					target.timeBeforeScreamPain -= delta;
				} else {
					// A timer at zero or below only reseeds without screaming. Example: 0.3 left
					// with a 0.5 delta screams and then reseeds to 10–40 s.
					if (target.timeBeforeScreamPain > 0) {
						ActionManager.Do (target, ActionManager.PlayerAction.Scream, new Scream (target, Scream.PAIN, 1f));
					}
					target.timeBeforeScreamPain = Random.Range(10f, 40f);
				}
			}
			if (target.state.fear.value > Level.lowFearLevel) {
				if (target.timeBeforeScreamFear >= delta) {
					target.timeBeforeScreamFear -= delta;
				} else {
					if (target.timeBeforeScreamFear > 0) {
						ActionManager.Do (target, ActionManager.PlayerAction.Scream, new Scream (target, Scream.FEAR, 0.02f));
					}
					// While fear stays high, a fear scream repeats about once per second.
					target.timeBeforeScreamFear = 1f;
				}
			}
		}
	}
}
