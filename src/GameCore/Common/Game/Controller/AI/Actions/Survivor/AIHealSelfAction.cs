/*
 * A wounded survivor holding a first aid kit heals itself when it is more than 10 units from the
 * maniac spawn.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIHealSelfAction : AIMoveAction
    {
        public override void Prepare()
        {
            // The kit is applied first, then HealSelf is issued on the player itself.
            UseItem<FirstAid>();
            NextAbility<HealSelf>(GetTarget());
            // Set after Check and before the first Process, so Process never requests a path for
            // this action.
            abilityPath = true;
        }

        public override bool Check()
        {
            return CheckPosition() && base.Check();
        }

        protected override IMapObject GetTarget()
        {
            // The player is its own target; without the Wounded state or a kit the action scores
            // 0.
            return !CheckTarget(player) ? null : player;
        }

        protected override bool CheckTarget(IMapObject target)
        {
            var survivor = (PlayerObject)target;
            return base.CheckTarget(target) &&
                   survivor.CheckState(PlayerState.Wounded) && HasItem<FirstAid>();
        }

        protected bool CheckPosition()
        {
            return GameLogic.maniacSpawn.position.Distance(controller.character.playerObject.GetPosition()) > 10f;
        }
    }
}
