/*
 * Survivor flees a maniac while afraid: Check passes only while fear is at or above fearThreshold
 * and still rising, then a flee path is built away from the maniac's live position, and the action
 * ends when the bot stops.
 */
using System;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;
using Pathfinding;
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIFindSafePlaceAction : AIMoveAction
    {
        [Range(0, 1f)] public float fearThreshold;
        public float distance;

        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnStop = true;
            actualTargetPosition = true;
        }

        public override void Process()
        {
            // Each tick, before moving, a penalty is set in memory at the maniac's current
            // position.
            controller.memory.SetPenalty(target.GetPosition(), 30f, 1f);
            base.Process();
        }

        public override void FindPath(Point point)
        {
            // Both ends are projected with a height raycast, not the top-down conversion used in
            // AIEscapeAction.
            var source = GeomUtils.HeightRaycast(player.GetPosition());
            var dest = GeomUtils.HeightRaycast(point);
            // As with escaping, the distance is multiplied by 1000 before the cast.
            var path = FleePath.Construct(source, dest, (int) (distance * 1000));
            path.aimStrength = 1f;
            path.spread = (int) (distance * 400);
            controller.Input(path);
        }

        public override bool Check()
        {
            // Fear is tested first, so no target scan runs while the bot is calm.
            return player.state.fear.value >= fearThreshold && player.state.fearDelta.value > 0 && base.Check();
        }

        protected override IMapObject GetTarget()
        {
            // With no visibility flags set, any non-null maniac qualifies, so the first one listed
            // is chosen.
            return GameLogic.maniacs.FirstMatch(CheckTarget);
        }
    }
}
