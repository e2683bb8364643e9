/*
 * Maniac breaks the first door within vision distance that still has hit points.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Controller.AI.Actions.Common;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;

namespace GameCore.Common.Game.Controller.AI.Actions.Maniac
{
    public class AIDestroyDoorAction : AIMoveAction
    {
        /// <summary>
        /// Replaces movement: each tick only re-issues the BreakDoor ability on the door, and no
        /// path is ever requested.
        /// </summary>
        public override void Process()
        {
            if (target == null) return;

            var door = (Door)target;
            NextAbility<BreakDoor>(door);
        }

        protected override IMapObject GetTarget()
        {
            return GameLogic.doors.FirstMatch(CheckTarget);
        }

        protected override bool CheckTarget(IMapObject target)
        {
            // Leaving vision range or reaching 0 hp makes finished true.
            if (target == null || target.Distance(player) > visionDistance)
                return false;

            var door = (Door)target;
            return base.CheckTarget(door) && door.hp.value > 0;
        }
    }
}
