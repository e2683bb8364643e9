/*
 * Static helpers that attach effects to a player's effects list, query and cancel them by type,
 * and toggle HighEnergyEffect on the carrier's character when an EnergyDrinkEffect is added or
 * removed. An effect normally leaves the list through its own Dispose, which calls RemoveEffect.
 */
using System.Linq;
using GameCore.Data;
using GameCore.Tools;

namespace GameCore.Common.Game.Effects {
    public static class EffectProcessor {
        public static void ApplyEffect(PlayerObject carrier, BaseEffect effect, float duration = 0, float delay = 0) {
            // The carrier is set before Start, because Dispose later passes it to RemoveEffect.
            effect.carrier = carrier;
            effect.Start(duration, delay);
            carrier.effects.Add(effect);
            // An exact type comparison, so subclasses of EnergyDrinkEffect do not toggle it.
            if (effect.GetType() == typeof (EnergyDrinkEffect)) {
                HighEnergyEffect.SetEffectState(Level.GetCharacterByPlayerObject(carrier), true);
            }
        }

        public static bool HasEffect<T>(PlayerObject carrier) where T : BaseEffect {
            return carrier.effects.OfType<T>().Any();
        }


        public static void CancelEffect<T>(PlayerObject carrier) where T : BaseEffect {
            // ToList copies the effects first, because each Cancel removes its effect from the
            // list being enumerated.
            carrier.effects.OfType<T>().ToList().ForEach(val => val.Cancel());
        }

        internal static void RemoveEffect(PlayerObject carrier, BaseEffect effect) {
            if (!carrier.effects.Contains(effect)) return;
            carrier.effects.Remove(effect);
            if (effect.GetType() == typeof (EnergyDrinkEffect)) {
                HighEnergyEffect.SetEffectState(Level.GetCharacterByPlayerObject(carrier), false);
            }
        }

        /// <summary>
        /// Takes only the first effect of the type out of the list. It does not call Cancel on it.
        /// </summary>
        internal static void RemoveEffect<T>(PlayerObject carrier) where T : BaseEffect {
            var effect = carrier.effects.OfType<T>().FirstOrDefault();
            if (effect == null) return;
            RemoveEffect(carrier, effect);
        }
    }
}
