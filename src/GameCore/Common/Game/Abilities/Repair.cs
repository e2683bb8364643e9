/*
 * Repairs a generator over time while doors are closed: each frame while Check holds, a delta
 * scaled by duration and the repair.duration modifier is streamed to the carrier and applied
 * through RepairByCharacter. Reaching 1 sends a success statistic; before that, if the camera
 * follows the carrier, the repair is recorded for the user. The notification feeds the minimap.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using Net;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class Repair : BaseAbility
	{
		public Repair(AbilityData data) : base(data)
		{
		}

		public override MinimapNotification notification
		{
			get
			{
				var model = new MinimapNotification();
				model.minimapEvent = MinimapEvent.Repair;
				model.target = target;
				model.delay = carrier.GetModifier("repair.delay", 1);
				// The text names the carrier by short username.
				model.text = string.Format("{0} чинит генератор", carrier.state.shortUsername);
				return model;
			}
		}

		public override bool active
		{
			get { return !GameLogic.doorsOpened.value; }
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			return ((Generator) target).repairProgress;
		}

		protected override IEnumerator ProcessInner()
		{
			ActionManager.Do(carrier, ActionManager.PlayerAction.SetActivity, PlayerActivity.Repair);

			var generator = (Generator) target;

			while (Check()) {
				// Duration 12 with modifier 1.5 gives 18 seconds for a full repair from zero.
				var delta = Time.deltaTime / (duration * carrier.GetModifier("repair.duration"));

				carrier.abilityProgressDeltaStream.Send(this, delta);
				generator.RepairByCharacter(carrier, delta);
				ActionManager.Act(carrier, target, ActionManager.PlayerAction.Repair);

				if (generator.repairProgress.value >= 1) {
					// This branch runs on every frame where progress is at or above 1 and Check
					// still holds.
					if (Generator.CheckUserRepairGenerator(generator)) {
						StatisticRequest.Send(StatisticRequest.StatisticKey.RepairSuccess);
					}
				} else if (Level.instance.cameraController.currentPlayer.playerObject == carrier) {
					Generator.UserRepairGenerator(generator);
				}

				yield return new WaitForEndOfFrame();
			}
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var generator = (Generator) target;
			// Already repaired generators are refused; the repair is done once the generator is
			// repaired.
			return base.CheckTarget(generator, checkDistance) && !generator.repaired.value;
		}

		public override bool CheckDone(IMapObject target)
		{
			var generator = (Generator) target;
			return base.CheckDone(target) && generator.repaired.value;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.generators.ConvertAll<IMapObject>(val => val);
		}
	}
}
