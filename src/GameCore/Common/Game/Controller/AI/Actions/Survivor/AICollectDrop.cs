/*
 * Survivor walks to the nearest drop while it has a free slot, the drop stays visible and memory
 * has not marked it complete.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AICollectDrop : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);

            checkVisibility = true;
        }

        protected override IMapObject GetTarget()
        {
            var drop = GameLogic.GetNearestDrop(player.GetPosition());
            return CheckTarget(drop) ? drop : null;
        }

        protected override bool CheckTarget(IMapObject target)
        {
            // A full inventory rejects every drop and also ends a running collection.
            if (!player.HasEmptySlot()) 
                return false;

            return base.CheckTarget(target) && !IsComplete(target);
        }
    }
}
