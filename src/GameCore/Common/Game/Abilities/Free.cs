/*
 * Frees a hanged survivor over time: ProcessInner sets the carrier's activity, then each frame
 * while Check holds it adds a duration-scaled delta to the target's free progress and reports the
 * action. Reaching 1 sends a success statistic; before that, a use by the camera-followed carrier
 * is recorded. The notification builds the minimap event.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Server.Game.Actions;
using Net;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class Free : BaseAbility
	{
		public Free(AbilityData data) : base(data)
		{
		}

		public override MinimapNotification notification
		{
			get
			{
				var model = new MinimapNotification();
				model.minimapEvent = MinimapEvent.Heal;
				model.target = target;
				model.delay = carrier.GetModifier("free.delay", 1);
				model.text = string.Format(
					"{0} освобождает {1}",
					carrier.state.shortUsername,
					carrier != target ? ((PlayerObject) target).state.shortUsername : "себя"
				);
				return model;
			}
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			return ((PlayerObject) target).freeProgress;
		}

		protected override IEnumerator ProcessInner()
		{
			ActionManager.Do(carrier, ActionManager.PlayerAction.SetActivity, PlayerActivity.Free);

			while (Check()) {
				var player = (PlayerObject) target;
				// With duration 10 and a modifier of 1, a 1/60 s frame gives about 0.0017, so full
				// progress takes about ten seconds.
				var delta = Time.deltaTime / (duration * carrier.GetModifier("free.duration"));

				carrier.abilityProgressDeltaStream.Send(this, delta);

				// Progress already at 1 skips the update, but the loop keeps waiting until Check
				// fails.
				if (player.freeProgress.value < 1) {
					player.FreeByCharacter(carrier, delta);
					ActionManager.Act(carrier, target, ActionManager.PlayerAction.Free);

					if (player.freeProgress.value >= 1) {
						// Counted as a self-free when the target is the local player character,
						// otherwise only when FreeAction confirms the user's earlier use.
						if (player == Level.playerCharacter.playerObject) {
							StatisticRequest.Send(StatisticRequest.StatisticKey.FreeSelfSuccess);
						} else {
							if (FreeAction.CheckUserUseAction(player)) {
								StatisticRequest.Send(StatisticRequest.StatisticKey.FreeSuccess);
							}
						}
					} else if (Level.instance.cameraController.currentPlayer.playerObject == carrier && player != carrier) {
						FreeAction.UserUseAction(player);
					}
				}

				yield return new WaitForEndOfFrame();
			}
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var player = (PlayerObject) target;

			// A running self-heal timer on the target blocks freeing by others.
			if (player.timerHealSelf > 0) {
				return false;
			}

			return (
				base.CheckTarget(player, checkDistance)
				&& player != carrier
				&& !player.moved.value
				&& player.CheckState(PlayerState.Hanged)
			);
		}

		public override bool CheckDone(IMapObject target)
		{
			var player = (PlayerObject) target;
			return base.CheckDone(target) && player.CheckState(PlayerState.Wounded);
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.survivors.ConvertAll<IMapObject>(val => val);
		}
	}
}
