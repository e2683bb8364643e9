/*
 * Variant of Heal in which the carrier heals themselves, with the carrier as the only target and
 * the same per-frame loop.
 */
using System.Collections.Generic;
using GameCore.Common.Game.Items;
using GameCore.Common.Game.Skills;
using GameCore.Data;

namespace GameCore.Common.Game.Abilities
{
	public class HealSelf : Heal
	{
		public HealSelf(AbilityData data) : base(data)
		{
		}

		public override bool active
		{
			get
			{
				var skill = carrier.GetSkill<SelfHealing>();
				// Active when no heal-by-other timer runs and the carrier holds a FirstAid item or
				// a ready SelfHealing skill.
				return !(
					carrier.timerHealByOther > 0
					|| !(carrier.GetItem<Items.FirstAid>() != null || (skill != null && skill.ready))
				);
			}
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var player = (PlayerObject) target;

			if (player.timerHealByOther > 0) {
				return false;
			}

			return player == carrier && player.CheckState(PlayerState.Wounded);
		}

		public override bool CheckCarrier(bool forUse = false)
		{
			// An active first aid lets the carrier through even while a heal-by-other timer runs.
			return base.CheckCarrier(forUse)
				   && (carrier.CheckActiveFirstAid() || carrier.timerHealByOther <= 0);
		}

		public override bool CheckDone(IMapObject target)
		{
			var player = (PlayerObject) target;
			// Done once the carrier is back in Normal state.
			return base.CheckDone(target) && player.CheckState(PlayerState.Normal);
		}

		protected override List<IMapObject> GetTargets()
		{
			var list = new List<IMapObject>();
			list.Add(carrier);
			return list;
		}
	}
}
