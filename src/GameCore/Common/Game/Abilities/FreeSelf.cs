/*
 * Variant of Free in which a hanged carrier frees themselves, reusing Free's per-frame loop with
 * the carrier as the only target.
 */
using System.Collections.Generic;
using GameCore.Common.Game.Skills;
using GameCore.Data;

namespace GameCore.Common.Game.Abilities
{
	public class FreeSelf : Free
	{
		public FreeSelf(AbilityData data) : base(data)
		{
		}

		public override bool active
		{
			get
			{
				var skill = carrier.GetSkill<SelfTreatment>();
				// Requires the SelfTreatment skill with uses left and no running heal-by-other
				// timer.
				return !(carrier.timerHealByOther > 0 || skill == null || skill.uses <= 0);
			}
		}

		protected override void SetAllowedStates()
		{
			// Lets the ability start while the carrier is hanged.
			carrierAllowedStates.Add(PlayerState.Hanged);
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var player = (PlayerObject) target;

			if (player.timerHealByOther > 0) {
				return false;
			}

			// Unlike Free, no base target checks run here; only identity and the hanged state
			// matter.
			return player == carrier && player.CheckState(PlayerState.Hanged);
		}

		public override bool CheckDone(IMapObject target)
		{
			var player = (PlayerObject) target;
			return base.CheckDone(target) && player.CheckState(PlayerState.Wounded);
		}

		protected override List<IMapObject> GetTargets()
		{
			var list = new List<IMapObject>();
			list.Add(carrier);
			return list;
		}
	}
}
