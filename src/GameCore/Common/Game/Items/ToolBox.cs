/*
 * Dischargeable item usable while a Repair ability is busy. Applying it starts a timed "repair"
 * effect on the carrier and discharges the item by each progress delta that Repair abilities
 * report. Cancel removes the effect only once, and RemoveItem cancels before the base removal.
 */
using System;
using System.Linq;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Effects;
using UniRx;

namespace GameCore.Common.Game.Items
{
	public class ToolBox : DischargeableItem
	{
		public float repairDuration;

		private DurationEffect effect;

		public ToolBox(ItemData data) : base(data)
		{
		}

		protected override void ApplyInner()
		{
			BaseItem.PlaySound(carrier, AudioSystem.AudioList.MenuClick);
			this.effect = new DurationEffect(this.repairDuration, "repair");
			EffectProcessor.ApplyEffect(this.carrier, this.effect);
			// Without the Repair filter, progress from other abilities would also drain the
			// toolbox.
			this.carrier.abilityProgressDeltaStream.Where(val => val.Item1 is Repair).Select(val => val.Item2).Listen(this.Discharge, Priority.Normal).AddTo(this.useConnections);
			base.ApplyInner();
		}

		protected override bool CheckUsable()
		{
			return base.CheckUsable() && this.carrier.abilities.Any(abil => abil.busy && abil is Repair);
		}

		public override void Cancel()
		{
			base.Cancel();
			if (this.effect != null)
			{
				EffectProcessor.RemoveEffect(this.carrier, this.effect);
				this.effect = null;
			}
		}

		protected override void RemoveItem()
		{
			this.Cancel();
			base.RemoveItem();
		}

	}
}
