/*
 * Survivor flees the first maniac it can currently see: each repath builds a flee path away from
 * the maniac's live position, and the action ends when the bot stops.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;
using Pathfinding;
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIEscapeAction : AIMoveAction
    {
        /// <summary>
        /// Scaled into the flee path's search length and spread in FindPath.
        /// </summary>
        public float distance;

        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnStop = true;
            actualTargetPosition = true;
        }

        public override void FindPath(Point point)
        {
            // Both ends are converted to top-down coordinates for the pathfinder.
            var source = GeomUtils.Convert2DToTopDown(player.GetPosition());
            var dest = GeomUtils.Convert2DToTopDown(point);
            // A distance of 2.7 gives 2700, and a spread of 1080.
            var path = FleePath.Construct(source, dest, (int)(distance * 1000));
            path.aimStrength = 1f;
            path.spread = (int)(distance * 400);
            controller.Input(path);
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.maniacs.FirstMatch(CheckTargetFound);
        }

        private bool CheckTargetFound(IMapObject target)
        {
            return IsSeen(player, target, false) && CheckTarget(target);
        }
    }
}
