/*
 * Records when each player last used the heal action and treats a use under half a second ago as
 * recent. On each step it checks a player who is not Normal. Heal progress of 1 or more returns
 * that player to Normal and clears the heal calculation. The current progress is then reported
 * through a Heal action.
 */
using System.Collections.Generic;
using GameCore.Common;
using GameCore.Common.Game.Items;
using GameCore.Data;

namespace GameCore.Server.Game.Actions
{
	public static class HealAction
	{
		public static Dictionary<PlayerObject, float> dictUserHealActions = new Dictionary<PlayerObject, float>();
		
		public static void UserUseAction(PlayerObject target)
		{
			if (dictUserHealActions.ContainsKey(target))
			{
				dictUserHealActions[target] = UnityEngine.Time.realtimeSinceStartup;
			}
			else
			{
				dictUserHealActions.Add(target, UnityEngine.Time.realtimeSinceStartup);
			}
		}
		
		public static bool CheckUserUseAction(PlayerObject target)
		{
			if (!dictUserHealActions.ContainsKey(target))
			{
				return false;
			}
			// Example: a use at 5.0 s read at 5.4 s is recent; read at 5.5 s it is not.
			return UnityEngine.Time.realtimeSinceStartup - dictUserHealActions[target] < 0.5f;
		}
		
		public static void Step (PlayerObject target)
		{
			// Normal players have nothing to heal, so no Heal action is sent for them.
			if (target.CheckState (PlayerState.Normal)) {
				return;
			}
			if (target.healProgress.value >= 1.0f) {
				ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Normal);
				target.ResetCalculationHeal ();
			}
			// Runs on every non-Normal step, so the value sent after a full heal is whatever the
			// reset left behind.
			ActionManager.Do (target, ActionManager.PlayerAction.Heal, target.healProgress.value);
		}
	}
}
