using UnityEngine;

using GameCore.Tools;

namespace GameCore.Common.Game.Skills
{

    public static class SkillFactory{

    	public static BaseSkill CreateSkill(SkillData data, int level){
            // Builds the skill from its class name, taken from `effectname` in the Skills
            // namespace, and passes the data and the parameter line for the level. Levels are
            // 1-based, so level 0 indexes out of range.
            var skill = ReflectionUtil.Instantiate<BaseSkill>("GameCore.Common.Game.Skills."+data.effectname, data, data.parameters[level - 1]);
             
            skill.level = level;
            skill.id = data.id;
            return skill;
        }        
    }

}
