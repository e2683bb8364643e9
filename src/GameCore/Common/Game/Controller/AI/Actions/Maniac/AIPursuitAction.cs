/*
 * Maniac chases the first survivor it can see right now, using live positions, and stops when that
 * survivor leaves the Normal, Adrenaline and Wounded states or the bot halts.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Maniac
{
    public class AIPursuitAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);
            finishOnStop = true;
            actualTargetPosition = true;
        }


        protected override IMapObject GetTarget()
        {
            return GameLogic.survivors.FirstMatch(CheckTargetFound);
        }

        /// <summary>
        /// Each candidate gets an uncached visibility test; with the cache, a failed test on one
        /// survivor would be reused for the next.
        /// </summary>
        private bool CheckTargetFound(IMapObject target)
        {
            return IsSeen(player, target, false) && CheckTarget(target);
        }
        
        protected override bool CheckTarget(IMapObject target)
        {
            var survivor = (PlayerObject)target;
            return base.CheckTarget(target) &&
                   survivor.CheckState(PlayerState.Normal, PlayerState.Adrenaline, PlayerState.Wounded);
        }
    }
}
