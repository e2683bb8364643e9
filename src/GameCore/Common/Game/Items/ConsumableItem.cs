/*
 * An item that uses up one unit per application, and reports its raw remaining amount rather than
 * a fraction. When the amount reaches zero, BaseItem removes it.
 */
using GameCore.Common.Game.Effects;
using UniRx;

namespace GameCore.Common.Game.Items {
    public class ConsumableItem : BaseItem {

        public ConsumableItem(ItemData data) : base(data) { }

        public override ICell<float> resource {
            get { return amount; }
        }

        protected override void ApplyInner() {
            amount.value -= 1;
            base.ApplyInner();
        }
    }
}
