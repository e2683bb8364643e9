/*
 * Sets the player to Escaped when the player is strictly closer to an exit than that exit's own
 * distance value; the first exit in range ends the check.
 */
using System.Collections.Generic;
using GameCore.Common;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Tools;

namespace GameCore.Server.Game.Actions
{
    public class EscapeAction
    {
        public static void Step(PlayerObject player)
        {
            List<Exit> exits = GameLogic.exits;
            for (int i = 0, count = exits.Count; i < count; i++)
            {
                Exit exit = exits[i];
                if (exit.Distance(player) < exit.distance)
                {
                    ActionManager.Do(player, ActionManager.PlayerAction.SetState, PlayerState.Escaped);
                    return;
                }
            }
        }
    }
}
