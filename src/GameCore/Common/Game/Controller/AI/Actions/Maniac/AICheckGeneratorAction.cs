/*
 * Maniac walks to the first generator its memory has found and not marked complete, and ends as
 * soon as that generator is seen or the bot stops.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Maniac
{
    public class AICheckGeneratorAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnVisibility = true;
            finishOnStop = true;
        }


        protected override IMapObject GetTarget()
        {
            return GameLogic.generators.FirstMatch(CheckTarget);
        }

        /// <summary>
        /// finished also uses this, so a generator completed meanwhile ends the action.
        /// </summary>
        protected override bool CheckTarget(IMapObject target)
        {
            return base.CheckTarget(target) && IsFound(target) && !IsComplete(target);
        }
    }
}
