/*
 * Lets a carrier undo repair work on generators while the doors are still closed: each hit takes
 * damage off the generator's repair progress and announces the hit on the generator.
 */
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class BreakGenerator : BaseHit
	{
		public BreakGenerator(AbilityData data) : base(data)
		{
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			return ((Generator) target).repairProgress.Select(val => 1 - val);
		}

		public override bool active
		{
			get { return !GameLogic.doorsOpened.value; }
		}

		protected override void HitResult()
		{
			var generator = (Generator) target;
			// Capped at the current progress so it never goes below zero: progress 0.1 with damage
			// 0.25 drops to 0, not -0.15.
			generator.repairProgress.value -= Mathf.Min(damage, generator.repairProgress.value);
			generator.hitStream.Send(carrier);
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var generator = (Generator) target;
			// Only partly repaired generators qualify; finished ones and ones with no progress are
			// skipped.
			return base.CheckTarget(generator, checkDistance) && !generator.repaired.value
				   && generator.repairProgress.value > 0;
		}

		public override bool CheckDone(IMapObject target)
		{
			var generator = (Generator) target;
			return base.CheckDone(target) && generator.repairProgress.value <= 0;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.generators.ConvertAll<IMapObject>(val => val);
		}
	}
}
