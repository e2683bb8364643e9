/*
 * Base for items held in a player's slots. It holds the remaining amount, an active flag, and a
 * cooldown counter that the game timer lowers every tick from construction until Remove.
 * ItemProcessor.AddItem sets the carrier and calls Prepare, after which the item is removed once
 * an amount update is zero or below. Trigger and Apply run ApplyInner only when the item is
 * inactive and usable, and subclasses hook AddItem, RemoveItem, ApplyInner, CheckUsable and
 * Cancel.
 */
using GameCore.Common.AudioSystem;
using GameCore.Common.Game.Effects;
using GameCore.Data;
using GameCore.Server.Game;
using UniRx;

namespace GameCore.Common.Game.Items {
    public class BaseItem {
        public ItemData item;

        protected ConnectionCollector connections = new ConnectionCollector();
        protected ConnectionCollector useConnections = new ConnectionCollector();

        public PlayerObject carrier;

        public BoolCell active = new BoolCell();

        public FloatCell amount;
        /// <summary>
        /// ApplyInner restarts the counter from this length. The counter's starting value is this
        /// field as read in the constructor.
        /// </summary>
        public float cooldown;

        private FloatCell _cooldown;

        public BaseItem(ItemData data) {
            item = data;
            amount = new FloatCell(item.resource);
            _cooldown = new FloatCell(cooldown);
            // The subscription is kept in connections and disposed by Remove. The counter keeps
            // going below zero, and CheckUsable only compares it with zero.
            GameLogic.gameTimer.deltaTime.Listen(val => _cooldown.value -= val).AddTo(connections);
        }

        public virtual ICell<float> resource {
            // The amount as a fraction of the starting resource. For example, 3 of 4 gives 0.75.
            get { return amount.Select(val => val / item.resource); }
        }

        public virtual ICell<float> GetCooldown {
            // The remaining fraction of the cooldown. For example, a counter of 1 with a cooldown
            // of 4 gives 0.25.
            get { return _cooldown.Select(val => val/cooldown); }
        }

        private void CheckResource(float value) {
            if (value <= 0) {
                ItemProcessor.RemoveItem(carrier, this);
            }
        }

        public void Prepare() {
            // Must run after the carrier is set, because CheckResource passes the carrier to
            // RemoveItem.
            amount.ListenUpdates(CheckResource).AddTo(connections);
            AddItem();
        }

        public void Remove() {
            // Drops the timer and amount subscriptions. useConnections is disposed only by Cancel.
            connections.Dispose();
            RemoveItem();
        }

        public virtual void Trigger() {
            Apply();
        }

        public void Apply() {
            // Apply is ignored while the item is active, so it cannot be restacked, and while it is
            // not usable (cooldown running, or the ability it needs not busy).
            if (active.value || !CheckUsable()) return;
            ApplyInner();
        }

        protected virtual void ApplyInner() {
            active.value = true;
            _cooldown.value = cooldown;
        }

        public virtual void Cancel() {
            active.value = false;
            useConnections.Dispose();
        }

        protected virtual void AddItem() { }

        protected virtual void RemoveItem() { }

        protected virtual bool CheckUsable() {
            return _cooldown.value <= 0;
        }

        public static void PlaySound(PlayerObject carrier, string snd) {
            // Sound plays only for the player the camera follows.
            if (carrier == Level.instance.cameraController.currentPlayer.playerObject) {
                AudioManager.Play(snd);
            }
        }
    }
}
