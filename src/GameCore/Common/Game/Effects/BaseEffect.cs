/*
 * Timed effects on a player. Each effect maps parameter names to reactive float cells and reports
 * their values through GetValue only while active and past its delay. EffectProcessor.ApplyEffect
 * calls Start, which subscribes Step to the game timer. Step counts down the delay, calls Apply
 * once, then counts down the duration. Dispose calls Revoke, unsubscribes and removes the effect
 * from its carrier. Subclasses append a suffix such as "speed" or "duration" to each parameter
 * name, so one base name gives a distinct key for each kind of effect.
 */
using System;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Server.Game;
using UniRx;

namespace GameCore.Common.Game.Effects {
    public class BaseEffect {
        /// <summary>
        /// Keys are names after suffixing. A repeated name throws from Dictionary.Add.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Cell<float>> values = new System.Collections.Generic.Dictionary<string, Cell<float>>();

        public PlayerObject carrier;

        /// <summary>
        /// Remaining time. A value of zero or less at Start makes the effect endless.
        /// </summary>
        private float duration;
        private float delay;
        private bool endless;

        private IDisposable timerDisposable;

        private bool applied;
        public bool active { get; private set; }

        public BaseEffect() { }

        /// <summary>
        /// AddParameter is virtual and called from this constructor, so a subclass override runs
        /// before the subclass constructor body.
        /// </summary>
        public BaseEffect(Cell<float> value, params string[] parameters) {
            AddParameters(value, parameters);
        }

        public float GetValue(string parameter) {
            // Returns zero while inactive, while the delay is still running, or for an unknown
            // parameter.
            if (!active || delay > 0) return 0;
            return !values.ContainsKey(parameter) ? 0 : values[parameter].value;
        }

        private void AddParameters(Cell<float> value, params string[] parameters) {
            foreach (var parameter in parameters) {
                AddParameter(parameter, value);
            }
        }

        protected virtual void AddParameter(string param, Cell<float> value) {
            values.Add(param, value);
        }

        internal virtual void Apply() {

        }

        internal virtual void Revoke() {

        }

        /// <summary>
        /// Ignored while active. Duration and delay are added to, not replaced, so a leftover like
        /// -0.02 from a finished run turns Start(5) into 4.98.
        /// </summary>
        internal void Start(float value, float delay) {
            if (active) return;
            duration += value;
            // Step returns at once for endless effects, so they are not counted down, Step never
            // calls their Apply, and only Cancel ends them.
            endless = duration <= 0;
            this.delay += delay;
            timerDisposable = GameLogic.gameTimer.deltaTime.Listen(Step);
            active = true;
        }

        internal void Cancel() {
            Dispose();
        }

        void Step(float delta) {
            if (endless || !active) return;
            // When the delay passes below zero, the overshoot is charged to duration on the next
            // step. For example, delay 0.1 with a delta of 0.25 leaves -0.15 to take off.
            if (delay > 0) {
                delay -= delta;
                return;
            }
            if (!applied) {
                Apply();
                applied = true;
            }
            if (delay < 0) {
                duration += delay;
                delay = 0;
            }
            duration -= delta;
            if (duration <= 0) {
                Dispose();
            }
        }

        private void Dispose() {
            // The active check makes a second call do nothing. Revoke runs before the timer
            // subscription is dropped and before EffectProcessor removes the effect from the
            // carrier's list.
            if (!active) return;
            Revoke();
            applied = false;
            if (timerDisposable != null) {
                timerDisposable.Dispose();    
                timerDisposable = null;
            }
            active = false;
            EffectProcessor.RemoveEffect(carrier, this);
        }
    }

    public class SpeedModifyEffect : BaseEffect {
        public SpeedModifyEffect(Cell<float> value, params string[] parameters) : base(value, parameters) { }
        public SpeedModifyEffect(float value, params string[] parameters) : base(new Cell<float>(value), parameters) { }

        protected override void AddParameter(string parameter, Cell<float> value) {
            // For example, "adrenaline" is stored as "adrenaline.speed".
            base.AddParameter(parameter + "." + "speed", value);
        }
    }

    public class EnergyDrinkEffect : BaseEffect {
        public EnergyDrinkEffect(Cell<float> value, params string[] parameters) : base(value, parameters) { }
        public EnergyDrinkEffect(float value, params string[] parameters) : base(new Cell<float>(value), parameters) { }

        /// <summary>
        /// Stores no parameters, so GetValue always returns zero. EffectProcessor reacts to this
        /// type directly.
        /// </summary>
        protected override void AddParameter(string parameter, Cell<float> value) {

        }
    }

    public class DurationEffect : BaseEffect {
        public DurationEffect(Cell<float> value, params string[] parameters) : base(value, parameters) { }
        public DurationEffect(float value, params string[] parameters) : base(new Cell<float>(value), parameters) { }

        protected override void AddParameter(string parameter, Cell<float> value) {
            base.AddParameter(parameter + "." + "duration", value);
        }
    }

    public class DelayEffect : BaseEffect {
        public DelayEffect(Cell<float> value, params string[] parameters) : base(value, parameters) { }
        public DelayEffect(float value, params string[] parameters) : base(new Cell<float>(value), parameters) { }

        protected override void AddParameter(string parameter, Cell<float> value) {
            base.AddParameter(parameter + "." + "delay", value);
        }
    }

    public class ChanceEffect : BaseEffect {
        public ChanceEffect(Cell<float> value, string parameter) : base(value, parameter) { }
        public ChanceEffect(float value, string parameter) : base(new Cell<float>(value), parameter) { }

        protected override void AddParameter(string parameter, Cell<float> value) {
            base.AddParameter(parameter + "." + "chance", value);
        }
    }

    /// <summary>
    /// Stored under "adrenaline.speed".
    /// </summary>
    public class BrokenLegsEffect : SpeedModifyEffect {
        public BrokenLegsEffect(Cell<float> delta) : base(delta, "adrenaline") { }
        public BrokenLegsEffect(float delta) : base(new Cell<float>(delta), "adrenaline") { }
    }

    /// <summary>
    /// Built with the parameterless constructor, these carry no values and can be found only by
    /// type, as HasEffect and CancelEffect do.
    /// </summary>
    public class StunEffect : BaseEffect { }

    public class ChainsawEffect : BaseEffect { }

    public class MapEffect : BaseEffect {
        /// <summary>
        /// Stored under "cameraDistance" without a suffix.
        /// </summary>
        public MapEffect(float delta) : base(new Cell<float>(delta), "cameraDistance") { }
    }
}
