/*
 * Runs as a coroutine that moves a hit player one step along the damage chain, chosen by the
 * player's current state. A hit on a Normal player clears the heal and free calculations and
 * counts a hit. A powered hit also goes to Wounded at once; an unpowered hit grants Adrenaline and
 * then falls to Wounded. A hit on an Adrenaline or Wounded player stuns them, drops every carried
 * item, and after three seconds hangs them at a random gallows point.
 */
using System.Collections;
using GameCore.Common;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.UI.Rewards;
using Net;
using UnityEngine;
using System.Collections.Generic;

namespace GameCore.Server.Game.Actions
{
	public static class DamageAction
	{
		public static IEnumerator Process(PlayerObject target, bool powered)
		{
			switch (target.state.state.value)
			{
				case PlayerState.Normal:
					target.ResetCalculationHeal ();
					target.ResetCalculationFree ();

					UIRewards.maniakHitCount++;

					if (powered) {
						ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Wounded);
						// Runs a nested unpowered pass, so the hit continues from the state just
						// set instead of stopping at Wounded.
						yield return Process (target, false);
					} else {
						ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Adrenaline);
						
						if (target == Level.instance.cameraController.currentPlayer.playerObject)
						{
							StatisticRequest.Send(4);
						}

						yield return new WaitForSeconds (target.durationMultilpier);
						
						// The state may have changed during the wait, for example through a heal,
						// so Wounded is applied only if Adrenaline still holds.
						if(target.state.state.value == PlayerState.Adrenaline)
						{
							ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Wounded);
						}
					}
					break;
				case PlayerState.Adrenaline:
				case PlayerState.Wounded:
					target.ResetCalculationFree ();
				
					UIRewards.maniakCatchCount++;

					// Progress is taken before the count rises, so the first catch shows 0, the
					// second 1/3 and the third 2/3.
					target.deathProgress.value = target.deathCount / 3f;
					target.deathCount++;
					ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Stunned);
				
					if(target== Level.instance.cameraController.currentPlayer.playerObject)
					{
						StatisticRequest.Send(5);
					}
					// Empty slots are skipped; filled ones are dropped at the player's position
					// and cleared so the item is not held twice.
					target.slots.ForEach((Cell<BaseItem> slot) =>
					{
						if(slot.value == null)
							return;
						GameLogic.DropItem(slot.value, target.GetPosition(), null);
						slot.value = null;
					});
				
					yield return new WaitForSeconds (3f);
					ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Hanged);
					SpawnPoint point = GameLogic.GetRandomSpawnPoint (SpawnType.Gallows, true);
					ActionManager.Do (target, ActionManager.PlayerAction.Hang, point);
					break;
			}
		}
	}
}
