/*
 * Survivor frees a hanged survivor, and only while it is itself Normal; the Free ability is issued
 * and Process requests no path.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIFreeAction : AIMoveAction
    {
        public override void Init(AIController controller)
        {
            base.Init(controller);

            actualTargetPosition = true;
            abilityPath = true;
        }

        public override void Prepare()
        {
            // GetTarget runs again here on the clone, to aim the ability.
            NextAbility<Free>(GetTarget());
        }

        public override bool Check()
        {
            return base.Check() && player.CheckState(PlayerState.Normal);
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.survivors.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            var survivor = (PlayerObject)target;
            // A survivor with its self-heal timer running is skipped.
            if (survivor.timerHealSelf > 0) return false;
            return player != target && base.CheckTarget(target) &&
                   survivor.CheckState(PlayerState.Hanged);
        }
    }
}
