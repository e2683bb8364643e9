/*
 * Advances a hanged player's death progress every step, and marks the player dead and counts a
 * kill once progress reaches 1.
 */
using GameCore.Common;
using GameCore.Data;
using GameCore.UI.Rewards;

namespace GameCore.Server.Game.Actions
{
    public static class DeathAction
    {
        public static void Step(PlayerObject player, float deltaTime)
        {
            if (player.state.state.value != PlayerState.Hanged) return;
            // Progress grows by deltaTime divided by the scaled death time, so a deathTime of 30
            // with modifier 1 fills it in 30 seconds.
            player.deathProgress.value += deltaTime / (GameLogic.levelData.deathTime * player.GetModifier("death.duration"));
            ActionManager.Do(player, ActionManager.PlayerAction.Death, player.deathProgress.value);
            if (player.deathProgress.value >= 1)
            {
                UIRewards.maniakKillCount++;
                ActionManager.Do(player, ActionManager.PlayerAction.SetState, PlayerState.Dead);
            }
        }
    }
}
