/*
 * Walks to the target of the first minimap notification that is ready, and finishes when movement
 * stops or the target check fails.
 */
using GameCore.Common.Game.Controller.AI.Tools;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Common
{
    public class AICheckTargetAction : AIMoveAction
    {
        private MinimapNotification notification;

        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnStop = true;
        }

        protected override IMapObject GetTarget()
        {
            notification = controller.notifications.FirstMatch(CheckNotification);

            if (notification == null)
                return null;

            return notification.target;
        }

        /// <summary>
        /// Ready means its delay has run out while its time is still positive.
        /// </summary>
        private bool CheckNotification(MinimapNotification notif)
        {
            return notif.delay <= 0 && notif.time > 0;
        }
    }
}
