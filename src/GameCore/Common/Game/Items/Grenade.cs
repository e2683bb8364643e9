/*
 * Consumable aimed at the first maniac through the carrier's ThrowGrenade ability. Trigger checks
 * that target. If the check fails, it plays an error sound and shows a three-second message.
 * Otherwise it hands this item and the target to the ability and triggers it. ApplyInner stuns
 * that same first maniac. AddItem sets the ability and RemoveItem clears it, so Trigger relies on
 * AddItem having run.
 */
using System.Linq;
using GameCore.Common.AudioSystem;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Effects;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.UI.Map;

namespace GameCore.Common.Game.Items
{
	public class Grenade : ConsumableItem
	{
		public float stunDuration;
        
		private ThrowGrenade ability;

		public Grenade(ItemData data) : base(data)
		{
		}

		public override ICell<float> GetCooldown
		{
			get
			{
				// No cooldown is reported while no ability is attached.
				return this.ability == null ? null : this.ability.cooldownCell;
			}
		}

		public override void Trigger()
		{
			PlayerObject playerObject = GameLogic.maniacs.First();
			if (!this.ability.CheckTarget(playerObject, true))
			{
				BaseItem.PlaySound(this.carrier, AudioList.MenuClickError);
				UIMapTopLine.inst.SetInfo("[A5A5A5FF]Сейчас гранату использовать нельзя", 3f);
				return;
			}
			BaseItem.PlaySound(this.carrier, AudioList.MenuClick);
			this.ability.grenade = this;
			this.ability.SetTarget(playerObject);
			this.ability.Trigger();
		}

		protected override void ApplyInner()
		{
			PlayerObject playerObject = GameLogic.maniacs.First();
			// The carrier's and target's modifiers are multiplied. With both at the default 1, the
			// stun lasts stunDuration.
			float multiplier = this.carrier.GetModifier("stun.duration", 1f) * playerObject.GetModifier("stun.duration", 1f);
			// Example: stunDuration 2 with modifiers 1.5 and 0.5 gives a stun of 2 × 0.75 = 1.5.
			EffectProcessor.ApplyEffect(playerObject, new StunEffect(), this.stunDuration * multiplier, 0f);
			base.ApplyInner();
		}

		protected override void AddItem()
		{
			this.ability = this.carrier.GetAbility<ThrowGrenade>(false);
		}

		protected override void RemoveItem()
		{
			this.ability = null;
			base.RemoveItem();
		}
	}
}
