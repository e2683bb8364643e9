/*
 * A survivor in the Adrenaline or Wounded state, away from the maniac spawn, moves toward another
 * visible survivor in the Normal, Adrenaline or Wounded state, and finishes once its own state
 * leaves Adrenaline and Wounded.
 */
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AINeedHealAction : AIMoveAction
    {
        public override bool finished
        {
            get { return base.finished || !CheckState(); }
        }

        public override void Init(AIController controller)
        {
            base.Init(controller);

            checkVisibility = true;
        }

        public override bool Check()
        {
            return CheckPosition() && CheckState() && base.Check();
        }

        public override void Process()
        {
            // Within 2 units the bot holds position: base Process is skipped, and since
            // finishOnStop is unset, standing still does not end the action.
            if (player.GetPosition().Distance(target.GetPosition()) < 2)
            {
                return;
            }
            
            base.Process();
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.survivors.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            var survivor = (PlayerObject)target;
            return player != target && base.CheckTarget(target) &&
                   survivor.CheckState(PlayerState.Normal, PlayerState.Adrenaline, PlayerState.Wounded);
        }

        protected bool CheckPosition()
        {
            return GameLogic.maniacSpawn.position.Distance(controller.character.playerObject.GetPosition()) > 10f;
        }

        /// <summary>
        /// Check and finished both rely on this own-state test.
        /// </summary>
        protected bool CheckState()
        {
            return player.CheckState(PlayerState.Adrenaline, PlayerState.Wounded);
        }
    }
}
