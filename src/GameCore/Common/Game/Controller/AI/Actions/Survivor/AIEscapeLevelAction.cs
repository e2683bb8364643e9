/*
 * Once the doors are open, the survivor heads to an exit chosen by Random, using its live
 * position, and finishes when it stops.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIEscapeLevelAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnStop = true;
            actualTargetPosition = true;
        }

        protected override IMapObject GetTarget()
        {
            // Null before the doors open, so the action scores 0 until then.
            return !GameLogic.doorsOpened.value ? null : GameLogic.exits.Random();
        }
    }
}
