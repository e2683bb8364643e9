/*
 * Survivor repairs the first generator that memory has found and not marked complete.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIRepairAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);
            // Process requests no path for this action.
            abilityPath = true;
        }

        public override void Prepare()
        {
            // A held toolbox is applied before Repair is issued; without one, UseItem just returns
            // false.
            UseItem<ToolBox>();
            NextAbility<Repair>(GetTarget());
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.generators.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            return base.CheckTarget(target) && IsFound(target) && !IsComplete(target);
        }
    }
}
