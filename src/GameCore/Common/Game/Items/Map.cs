/*
 * Reusable item that copies its map distance, duration and cooldown onto the carrier's ShowMap
 * ability in AddItem. Applying it runs a map analysis. The item reports the ability's cooldown
 * cell as its own cooldown, and removal cancels the ability before dropping it.
 */
using GameCore.Common.AudioSystem;
using GameCore.Common.Game.Abilities;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.UI;
using GameCore.UI.Map;
using UniRx;
using UnityEngine.UI;

namespace GameCore.Common.Game.Items
{
	public class Map : BaseItem
	{
		public float mapDistance;

		public float duration;
        
		private ShowMap ability;

		public Map(ItemData data) : base(data)
		{
		}

		public override ICell<float> GetCooldown
		{
			get
			{
				return this.ability == null ? null : this.ability.cooldownCell;
			}
		}

		protected override void ApplyInner()
		{
			// A failed check only switches to the error sound. Analyze(true) runs in both cases.
			if (!this.ability.CheckAbility())
			{
				BaseItem.PlaySound(this.carrier, AudioList.MenuClickError);
			}
			else
			{
				BaseItem.PlaySound(this.carrier, AudioList.MenuClick);
			}
			this.ability.Analyze(true);
			base.ApplyInner();
			// This runs after base.ApplyInner, so active ends false whatever the base set.
			this.active.value = false;
		}

		public override void Cancel()
		{
			base.Cancel();
			this.ability.Cancel();
		}

		protected override void AddItem()
		{
			this.ability = this.carrier.GetAbility<ShowMap>(false);
			this.ability.mapDistance = mapDistance;
			this.ability.duration = duration;
			this.ability.cooldown = cooldown;
		}

		protected override void RemoveItem()
		{
			this.Cancel();
			this.ability = null;
			base.RemoveItem();
		}

	}
}
