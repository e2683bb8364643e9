/*
 * Survivor follows the first other survivor it can see, heading for memory's last-seen position.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIFollowAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);

            checkVisibility = true;
            // Replaces the inspector value with 5, the actuality passed to memory for last-seen
            // lookups.
            lastSeenActualityTime = 5;
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.survivors.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            return player != target && base.CheckTarget(target);
        }
    }
}
