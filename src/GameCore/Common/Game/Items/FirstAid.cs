/*
 * Dischargeable item driven by the carrier's HealSelf ability. AddItem subscribes to that ability,
 * so each trigger calls Apply. Applying starts a timed "heal" effect and discharges the item by
 * the progress that Heal abilities report. The trigger subscription goes into connections, and the
 * per-use discharge listener goes into useConnections. Cancel removes the running effect.
 */
using System.Linq;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Effects;
using UnityEngine;

namespace GameCore.Common.Game.Items
{
    public class FirstAid : DischargeableItem
    {
        public float healDuration;

        DurationEffect effect;
        HealSelf ability;

        public FirstAid(ItemData data) : base(data)
        {}

        protected override void ApplyInner()
        {
            // The sound plays only when the carrier is the player the camera currently follows.
            if(carrier == Level.instance.cameraController.currentPlayer.playerObject)
                BaseItem.PlaySound(carrier, AudioSystem.AudioList.MenuClick);

            // The carrier's "firstAid.duration" modifier scales the heal time. The default is 1, so an
            // unmodified carrier heals for exactly healDuration.
            var duration = healDuration * carrier.GetModifier("firstAid.duration", 1);
            effect = new DurationEffect(duration, "heal", "revive");
            EffectProcessor.ApplyEffect(carrier, effect);

            // Only deltas from Heal abilities reach Discharge, so progress from other abilities
            // leaves the charge untouched.
            carrier.abilityProgressDeltaStream
                .Where(val => val.Item1 is Heal)
                .Select(val => val.Item2)
                .Listen(Discharge)
                .AddTo(useConnections);

            base.ApplyInner();
        }

        protected override void AddItem()
        {
            ability = carrier.GetAbility<HealSelf>(false);
            ability.triggerStream.Listen(val => Apply()).AddTo(connections);
        }

        protected override void RemoveItem()
        {
            ability = null;
            base.RemoveItem();
        }

        public override void Cancel()
        {
            base.Cancel();
            // With no applied effect, Cancel removes nothing. Clearing the field keeps a second
            // Cancel from removing the same effect twice.
            if(effect != null)
            {
                EffectProcessor.RemoveEffect(carrier, effect);
                effect = null;
            }
        }

        protected override bool CheckUsable()
        {
            // The item is usable only while some Heal or Free ability is busy.
            return base.CheckUsable() && carrier.abilities.Any(abil => abil.busy && (abil is Heal || abil is Free));
        }
    }
}
