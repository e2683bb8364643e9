/*
 * Consumable that, once applied, plays a click sound and gives its carrier three timed effects,
 * all built with the states "normal" and "wounded", before the base consumable logic runs.
 */
using GameCore.Common.AudioSystem;
using GameCore.Common.Game.Effects;

namespace GameCore.Common.Game.Items
{
    public class EnergyDrink : ConsumableItem
    {
        public float speedup;
        public float speedupDuration;
        public float hangover;
        public float hangoverDuration;

        public EnergyDrink(ItemData data) : base(data)
        {}

        protected override void ApplyInner()
        {
            BaseItem.PlaySound(carrier, AudioList.MenuClick);

            EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(speedup, "normal", "wounded"), speedupDuration);
            // Only the hangover effect gets speedupDuration as an extra fourth argument after its
            // own duration hangoverDuration.
            EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(hangover, "normal", "wounded"), hangoverDuration, speedupDuration);
            EffectProcessor.ApplyEffect(carrier, new EnergyDrinkEffect(speedup, "normal", "wounded"), speedupDuration);
            base.ApplyInner();
        }
    }
}
