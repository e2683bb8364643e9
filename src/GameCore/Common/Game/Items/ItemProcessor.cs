/*
 * Puts items into a player's slots and takes them out again.
 */
using System.Linq;
using GameCore.Data;
using UniRx;

namespace GameCore.Common.Game.Items {
    public static class ItemProcessor {
        public static void AddItem(PlayerObject carrier, BaseItem item) {
            item.carrier = carrier;
            // The carrier is set before Prepare, because CheckResource uses it.
            item.Prepare();
            // First throws when no slot is empty, and by then Prepare has already run.
            carrier.slots.First(slot => slot.value == null).value = item;
        }

        public static bool HasItem<T>(PlayerObject carrier) where T : BaseItem {
            // Empty slots never match, because null is not a T.
            var slot = carrier.slots.FirstOrDefault(val => val.value is T);
            return slot != null;
        }

        public static void RemoveItem(PlayerObject carrier, BaseItem item) {
            // Remove runs even when the item is in no slot.
            item.Remove();
            var slot = carrier.slots.FirstOrDefault(val => val.value == item);
            if (slot == null) return;
            slot.value = null;
        }
    }
}
