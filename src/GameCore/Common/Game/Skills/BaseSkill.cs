/*
 * Base for skills. It holds the skill's data, level and id. `Activate` stores the carrier and then
 * runs `Process`, which subclasses override and which does nothing here.
 */
using UnityEngine;
using GameCore.Data;

namespace GameCore.Common.Game.Skills{

    public class BaseSkill {

        public int level;
        public int id;
        public SkillData skill;
        public PlayerObject carrier;

        public BaseSkill(SkillData data)
        {
            skill = data;
        }

        public void Activate(PlayerObject carrier)
        {
            this.carrier = carrier;
            Process();
        }

        protected virtual void Process(){}
    }
}
