/*
 * Heals a wounded or adrenaline-state survivor over time, mirroring Free: each frame while Check
 * holds, a delta scaled by duration and the heal.duration modifier goes into the target's heal
 * progress and is streamed to the carrier. Reaching 1 sends a success statistic; before that, a
 * use by the camera-followed carrier is recorded.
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
	public class Heal : BaseAbility
	{
		public Heal(AbilityData data) : base(data)
		{
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			return ((PlayerObject) target).healProgress;
		}

		protected override IEnumerator ProcessInner()
		{
			ActionManager.Do(carrier, ActionManager.PlayerAction.SetActivity, PlayerActivity.Heal);

			while (Check()) {
				var player = (PlayerObject) target;
				// At duration 8 and modifier 0.5 a full heal takes about 4 seconds of frames.
				var delta = Time.deltaTime / (duration * carrier.GetModifier("heal.duration"));

				carrier.abilityProgressDeltaStream.Send(this, delta);

				if (player.healProgress.value < 1) {
					player.HealByCharacter(carrier, delta);
					ActionManager.Act(carrier, target, ActionManager.PlayerAction.Heal);

					if (player.healProgress.value >= 1) {
						if (player == Level.playerCharacter.playerObject) {
							StatisticRequest.Send(StatisticRequest.StatisticKey.HealSelfSuccess);
						} else {
							if (HealAction.CheckUserUseAction(player)) {
								StatisticRequest.Send(StatisticRequest.StatisticKey.HealSuccess);
							}
						}
					} else if (Level.instance.cameraController.currentPlayer.playerObject == carrier && player != carrier) {
						HealAction.UserUseAction(player);
					}
				}

				// Yields one frame per step, like the end-of-frame waits in the sibling abilities.
				yield return null;
			}
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var player = (PlayerObject) target;

			// An active self-heal timer keeps others from healing the target.
			if (player.timerHealSelf > 0) {
				return false;
			}

			// Moving or busy targets are refused, and so is anyone not wounded or in adrenaline.
			return (
				base.CheckTarget(player, checkDistance)
				&& player != carrier
				&& !player.moved.value
				&& !player.isBusy
				&& player.CheckState(PlayerState.Wounded, PlayerState.Adrenaline)
			);
		}

		public override bool CheckDone(IMapObject target)
		{
			var player = (PlayerObject) target;
			return base.CheckDone(target) && player.CheckState(PlayerState.Normal);
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.survivors.ConvertAll<IMapObject>(val => val);
		}
	}
}
