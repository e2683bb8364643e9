/*
 * Opens a chest over time: each frame while Check holds, a delta scaled by duration and the
 * unlock.duration modifier is streamed to the carrier and added straight onto the chest's unlock
 * progress. Completion is read from the chest's opened flag rather than from the progress value.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Server.Game.Actions;
using Net;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class Unlock : BaseAbility
	{
		public Unlock(AbilityData data) : base(data)
		{
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			return ((Chest) target).unlockProgress;
		}

		protected override IEnumerator ProcessInner()
		{
			ActionManager.Do(carrier, ActionManager.PlayerAction.SetActivity, PlayerActivity.Open);

			var chest = (Chest) target;

			while (Check()) {
				var delta = Time.deltaTime / (duration * carrier.GetModifier("unlock.duration"));

				carrier.abilityProgressDeltaStream.Send(this, delta);

				// At duration 5 and modifier 1 the progress reaches 1 after about 5 seconds of
				// frames.
				chest.unlockProgress.value += delta;
				ActionManager.Act(carrier, target, ActionManager.PlayerAction.Unlock);

				yield return new WaitForEndOfFrame();
			}
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var chest = (Chest) target;
			// Opened chests are refused.
			return base.CheckTarget(chest, checkDistance) && !chest.opened;
		}

		public override bool CheckDone(IMapObject target)
		{
			var chest = (Chest) target;
			return base.CheckDone(target) && chest.opened;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.chests.ConvertAll<IMapObject>(val => val);
		}
	}
}
