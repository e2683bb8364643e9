/*
 * A toggled item. Trigger switches it off with a click sound when it is active, and otherwise
 * tries Apply. Discharge drains the amount and cancels the item once the amount reaches zero.
 */
using GameCore.Common.AudioSystem;
using GameCore.Common.Game.Effects;
using GameCore.Data;
using GameCore.Server.Game;
using UniRx;

namespace GameCore.Common.Game.Items {
    public class DischargeableItem : BaseItem {

        public DischargeableItem(ItemData data) : base(data) { }

        public override void Trigger() {
            if (active.value) {
                PlaySound(carrier, AudioList.MenuClick);
                Cancel();
            }
            else {
                Apply();
            }
        }

        public void Discharge(float delta) {
            amount.value -= delta;
            // The amount update also reaches CheckResource, subscribed in Prepare, which removes
            // the item from its slot.
            if (amount.value <= 0.0) {
                Cancel();
            }
        }
    }
}
