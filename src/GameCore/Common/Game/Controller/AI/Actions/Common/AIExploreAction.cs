/*
 * Wanders: the target is a random node from memory wrapped in a MapPoint, and the action finishes
 * once the bot stops or is blocked after starting.
 */
using GameCore.Data;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Common
{
    public class AIExploreAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnStop = true;
        }

        protected override IMapObject GetTarget()
        {
            var position = controller.memory.GetRandomNode();
            var mapPoint = new MapPoint();
            mapPoint.position = position;
            return mapPoint;
        }
    }
}
