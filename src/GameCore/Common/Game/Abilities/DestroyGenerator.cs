/*
 * Lets a carrier with uses left on the Destruct skill damage a repaired generator before the doors
 * open; hits add damage to destroyProgress, and once it passes 1 the generator's repairing state
 * is reset.
 */
using System.Collections.Generic;
using GameCore.Common.Game.Skills;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;

namespace GameCore.Common.Game.Abilities
{
	public class DestroyGenerator : BaseHit
	{
		public DestroyGenerator(AbilityData data) : base(data)
		{
		}

		public override bool active
		{
			get
			{
				var skill = carrier.GetSkill<Destruct>();
				// Inactive once the doors are opened, when the skill is missing, or when its uses
				// are at zero or below.
				return !(GameLogic.doorsOpened.value || skill == null || skill.uses <= 0);
			}
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			return ((Generator) target).destroyProgress;
		}

		protected override void HitResult()
		{
			var generator = (Generator) target;
			generator.destroyProgress.value += damage;
			generator.hitStream.Send(carrier);

			if (generator.destroyProgress.value > 1) {
				generator.ResetRepairingState();
			}
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var generator = (Generator) target;
			return base.CheckTarget(generator, checkDistance) && generator.repaired.value;
		}

		public override bool CheckDone(IMapObject target)
		{
			var generator = (Generator) target;
			// Done when the generator no longer counts as repaired, for example after the reset in
			// HitResult.
			return base.CheckDone(target) && !generator.repaired.value;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.generators.ConvertAll<IMapObject>(val => val);
		}
	}
}
