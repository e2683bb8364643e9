/*
 * Survivor unlocks the first chest that memory has found and not marked complete, through the
 * Unlock ability.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIUnlockChestAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);
            // Process requests no path for this action.
            abilityPath = true;
        }

        public override void Prepare()
        {
            NextAbility<Unlock>(GetTarget());
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.chests.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            return base.CheckTarget(target) && IsFound(target) && !IsComplete(target);
        }
    }
}
