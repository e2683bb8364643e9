/*
 * Holds the bot idle while it is stunned, hanged or dead, since its Process does nothing, and
 * finishes once it is in none of these states.
 */
using GameCore.Data;

namespace GameCore.Common.Game.Controller.AI.Actions.Common
{
    public class AIStunnedAction : AIBaseAction
    {
        public override bool finished
        {
            get { return base.finished || !CheckState(); }
        }

        public override bool Check()
        {
            return CheckState();
        }

        protected bool CheckState()
        {
            return player.CheckState(
                PlayerState.Stunned,
                PlayerState.Hanged,
                PlayerState.Dead
            );
        }
    }
}
