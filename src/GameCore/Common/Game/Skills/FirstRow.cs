/*
 * Concrete skills whose `Process` runs when they are activated on a carrier. Some apply an effect
 * to the carrier through EffectProcessor. Others fetch one of the carrier's abilities and copy
 * their own values and their level and id into it. The rest subscribe to game streams or cells so
 * that they keep acting after activation. `Process` reads the public value fields, so those values
 * must be set before `Activate`, or they stay zero.
 */
using System.Linq;
using UnityEngine;

using GameCore.Common.Game.Effects;
using GameCore.Common.Game.Abilities;
using GameCore.Data;
using GameCore.Tools;
using UniRx;
using GameCore.Server.Game;
using GameCore.Data.MapObjects;

namespace GameCore.Common.Game.Skills{
    
    public class Coolness : BaseSkill {
        public float woundedSpeed;
        public float adrenalineSpeed;

        public Coolness(SkillData data):base(data){}

        protected override void Process(){
            // Adds two speed modifiers, one tagged "wounded" and one tagged "adrenaline".
            EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(woundedSpeed, "wounded"));
            EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(adrenalineSpeed, "adrenaline"));
        }
    }

    public class WeaponMaster : BaseSkill {
        public float grenadeStun;

        public WeaponMaster(SkillData data):base(data){}

        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(grenadeStun, "stun"));
        }
    }

    public class Fortitude : BaseSkill {
        public float painSound;

        public Fortitude(SkillData data):base(data){}
        
        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new ChanceEffect(painSound, Scream.PAIN));
        }
    }

    public class Courage : BaseSkill {
        public float fearSound;

        public Courage(SkillData data):base(data){}

        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new ChanceEffect(fearSound, Scream.FEAR));
        }
    }

    public class Motivation : BaseSkill {
        public float adrenalineDuration;

        public Motivation(SkillData data):base(data){}

        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(adrenalineDuration, "adrenaline"));
        }
    }

    public class SelfTreatment : BaseSkill {
        public float freeSelfDuration;
        /// <summary>
        /// Counts down once for each finished use of the ability. With uses 2, the first finish
        /// leaves 1 and the listener stays; the second leaves 0 and the listener is removed. A
        /// value of 0 or less removes the listener after the first finish.
        /// </summary>
        public float uses;

        private FreeSelf ability;
        private System.IDisposable disposable;

        public SelfTreatment(SkillData data):base(data){}

        protected override void Process(){
            ability = carrier.GetAbility<FreeSelf>(false);
            ability.duration = freeSelfDuration;
            ability.skillLevel = level;
            ability.skillId = id;
            // The subscription is kept so that `OnAbilityUsed` can dispose it once the uses run
            // out.
            disposable = ability.doneStream.Listen(() => {
                              OnAbilityUsed();
                          }, Priority.Normal);
        }

        private void OnAbilityUsed()
        {
            if ((uses -= 1) > 0)
                return;
            
            // Only this skill's reference and listener are dropped. The ability keeps the
            // duration, level and id written in `Process`.
            ability = null;
            if (disposable == null)
                return;
            disposable.Dispose();
            disposable = null;
        }

    }

    public class Vitality : BaseSkill {
        public float deathDuration;

        public Vitality(SkillData data):base(data){}

        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(deathDuration, "death"));
        }
    }

    public class FirstAid : BaseSkill {
        public float healDuration;

        public FirstAid(SkillData data):base(data){
        }
    	
    	protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(healDuration, "heal"));
        }
     }

    public class MasterOfHealing : BaseSkill {
        public float healDuration;

        public MasterOfHealing(SkillData data):base(data){
        }
        
        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(healDuration, "firstAid"));
        }    
    }

    public class Painkiller : BaseSkill {
        public float healDelay;

        public Painkiller(SkillData data):base(data){
        }
        
        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DelayEffect(healDelay, "heal"));
        }    
    }

    public class Bandaging : BaseSkill {
        public float stepDuration;

        public Bandaging(SkillData data):base(data){
        }
        
        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(stepDuration, "stepWounded"));
        }    
    }

    public class Assistance : BaseSkill {
        public float woundedSpeed;

        public Assistance(SkillData data):base(data){
        }

        private FloatCell _value;

        protected override void Process(){
            _value = new FloatCell();
            // `_value` is woundedSpeed times the number of wounded survivors; for example 0.05 × 2
            // gives 0.1. The cell itself is handed to the effect, unlike Coolness, which passes a
            // fixed number.
            GameLogic.woundedSurvivors.Bind(val => _value.value = woundedSpeed * val);
            EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(_value, "normal"));
        }    
    }

    public class HippocratesOath : BaseSkill {
        public float painDistance;

        public HippocratesOath(SkillData data):base(data){
        }
        
        protected override void Process(){
            // Each level notification whose minimap event is ScreamPain is forwarded to the
            // carrier with 0 and painDistance. The subscription is not stored, so it is never
            // disposed here.
            Level.instance.notifications.Listen((notification)=>{
                if(notification.minimapEvent == MinimapEvent.ScreamPain)
                    carrier.SendNotification(notification, 0f, painDistance);
            });
        }    
    }

    public class SelfHealing : BaseSkill {
        public float healSelfDuration;
        public float cooldown;

        private HealSelf ability;
        private float _cooldown;

        public SelfHealing(SkillData data):base(data){}

        public bool ready
        {
            // `_cooldown` starts at 0, so the skill is ready before its first use.
            get { return _cooldown <= 0; }
        }

        protected override void Process(){
            ability = carrier.GetAbility<HealSelf>(false);
            ability.duration = healSelfDuration;
            ability.skillLevel = level;
            ability.skillId = id;
            // Each finished self-heal sets `_cooldown` to the configured cooldown, and every game
            // timer tick subtracts the tick time. With a cooldown of 30, ten seconds of ticks
            // leave 20 and `ready` is false. When idle, the value keeps falling below zero.
            ability.doneStream.Listen(val => _cooldown = cooldown);
            GameLogic.gameTimer.deltaTime.Listen(delta => _cooldown -= delta);
        }
    }

    public class Destruct : BaseSkill {
        public float damage;
        public float uses;

        private DestroyGenerator ability;
        private System.IDisposable disposable;

        public Destruct(SkillData data):base(data){}

        protected override void Process(){
            ability = carrier.GetAbility<DestroyGenerator>(false);
            ability.damage = damage;
            ability.skillLevel = level;
            ability.skillId = id;
            // Uses the same countdown of `uses` as SelfTreatment, ending the subscription when the
            // uses run out.
            disposable = ability.doneStream.Listen(() => {
                                                       OnAbilityUsed();
                                                   }, Priority.Normal);
        }

        private void OnAbilityUsed()
        {
            if ((uses -= 1) > 0)
                return;
            
            ability = null;
            if (disposable == null)
                return;
            disposable.Dispose();
            disposable = null;
        }

    }

    public class Rage : BaseSkill {
        public float generatorSpeedMultiplier;

        public Rage(SkillData data):base(data){}

        private FloatCell _value;

        protected override void Process(){
            _value = new FloatCell();
            // The speed bonus grows with the number of repaired generators; for example a
            // multiplier of 0.1 with 3 repaired gives 0.3.
            GameLogic.generatorsRepaired.Bind(val => _value.value = generatorSpeedMultiplier * val);
            EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(_value, "normal"));
        }

    }

    public class Persistence : BaseSkill {
        public float stunDuration;

        public Persistence(SkillData data):base(data){}

        protected override void Process(){
            EffectProcessor.ApplyEffect(carrier, new DurationEffect(stunDuration, "stun"));
        }

    }

    public class FavoriteCleaver : BaseSkill {
        public float range;
        public float chance;
        public float duration;
        public float speed;

        private ThrowKnife ability;

        public FavoriteCleaver(SkillData data):base(data){}

        protected override void Process(){
            ability = carrier.GetAbility<ThrowKnife>(false);
            ability.range = range;
            ability.chance = chance;
            ability.duration = duration;
            ability.speed = speed;
            ability.skillLevel = level;
            ability.skillId = id;
        }

    }

    public class Bonecrusher : BaseSkill {
        public float adrenalineSpeed;
        
        public Bonecrusher(SkillData data):base(data){}
        
        protected override void Process(){
            carrier.hitStream.Listen(hpl =>
                {
                    // Each player the carrier hits gets one BrokenLegsEffect, and a player who
                    // already has one gets no second.
                    if (EffectProcessor.HasEffect<BrokenLegsEffect>(hpl)) return;
                    EffectProcessor.ApplyEffect(hpl, new BrokenLegsEffect(adrenalineSpeed));
                });
        }
    }

    public class Slam : BaseSkill {
        public float knockoutChance;

        public Slam(SkillData data):base(data){}
        
        protected override void Process(){
            carrier.hitStream.Listen(hpl =>
                {
                    // NextDouble falls in [0, 1), so a knockoutChance of 0.25 knocks an item loose
                    // on about a quarter of hits.
                    if (GameLogic.levelData.random.NextDouble() < knockoutChance)
                    {
                        // Picks one of the hit player's non-empty slots. If none is picked,
                        // nothing is dropped, and otherwise the player is made to drop that item.
                        var item = hpl.slots.Where(slot => slot.value != null).Select(slot => slot.value).Random();
                        if (item != null)
                            ActionManager.Input(hpl, ActionManager.PlayerAction.DropItem, item);
                    }
                });
        }
    }

    public class BestialFlair : BaseSkill {
        public float mapDistance;
        public float duration;
        public float cooldown;

        private ShowMap ability;

        public BestialFlair(SkillData data):base(data){}

        protected override void Process(){
            // Copies the map range, duration and cooldown into the carrier's ShowMap ability.
            ability = carrier.GetAbility<ShowMap>(false);
            ability.mapDistance = mapDistance;
            ability.duration = duration;
            ability.cooldown = cooldown;
            ability.skillLevel = level;
            ability.skillId = id;
        }
    }

    public class Madness : BaseSkill {
        public float duration;
        public float speed;

        private Chainsaw ability;

        public Madness(SkillData data):base(data){}

        protected override void Process(){
            ability = carrier.GetAbility<Chainsaw>(false);
            ability.duration = duration;
            ability.speed = speed;
            ability.skillLevel = level;
            ability.skillId = id;
        }
    }

}
