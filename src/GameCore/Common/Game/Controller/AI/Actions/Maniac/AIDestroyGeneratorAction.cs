/*
 * Maniac breaks the first generator within vision distance that is not yet repaired but has some
 * repair progress.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Maniac
{
    public class AIDestroyGeneratorAction : AIMoveAction
    {
        /// <summary>
        /// No path is requested; each tick re-issues the BreakGenerator ability on the target.
        /// </summary>
        public override void Process()
        {
            if (target == null) return;

            var generator = (Generator)target;
            NextAbility<BreakGenerator>(generator);
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.generators.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            if (target == null || target.Distance(player) > visionDistance)
                return false;

            var generator = (Generator)target;
            // Progress of 0 or a finished repair makes the generator ineligible, which also ends a
            // running action.
            return base.CheckTarget(generator) && !generator.repaired.value && generator.repairProgress.value > 0;
        }
    }
}
