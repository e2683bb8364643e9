/*
 * Survivor heals another seen survivor in the Adrenaline or Wounded state, provided it stands more
 * than 10 units from the maniac spawn. Prepare applies a first aid kit if one is held and issues
 * the Heal ability, and Process requests no path.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Survivor
{
    public class AIHealAction : AIMoveAction
    {
        private Heal _ability;
        public override void Init(AIController controller)
        {
            base.Init(controller);

            checkVisibility = true;
            abilityPath = true;
        }

        public override bool Check()
        {
            return CheckPosition() && base.Check();
        }

        public override void Prepare()
        {
            UseItem<FirstAid>();
            _ability = NextAbility<Heal>(GetTarget());
            // When the heal is done the target is cleared, which makes finished true and frees the
            // bot for its next choice.
            _ability.doneStream.Listen(() =>
            {
                target = null;
            });
                
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.survivors.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            var survivor = (PlayerObject)target;
            // A survivor that is healing itself is skipped.
            if (survivor != null && survivor.timerHealSelf > 0) return false;
            return player != target && base.CheckTarget(target) &&
                   survivor.CheckState(PlayerState.Adrenaline, PlayerState.Wounded);
        }

        protected bool CheckPosition()
        {
            // Within 10 units of the spawn, Check fails and the action scores 0.
            return GameLogic.maniacSpawn.position.Distance(controller.character.playerObject.GetPosition()) > 10f;
        }
    }
}
