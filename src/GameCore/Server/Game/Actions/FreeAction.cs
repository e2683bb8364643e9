/*
 * Records when each player last used the free action and reports whether that was under half a
 * second ago. It also checks a hanged player's progress toward being freed on every call. Progress
 * of 1 or more releases them as Wounded.
 */
using System.Collections.Generic;
using GameCore.Common;
using GameCore.Data;
using UnityEngine;

namespace GameCore.Server.Game.Actions
{
	public static class FreeAction
	{
		public static Dictionary<PlayerObject, float> dictUserFreeActions = new Dictionary<PlayerObject, float>();
		
		public static void UserUseAction(PlayerObject target)
		{
			if (dictUserFreeActions.ContainsKey(target))
			{
				dictUserFreeActions[target] = Time.realtimeSinceStartup;
			}
			else
			{
				dictUserFreeActions.Add(target, Time.realtimeSinceStartup);
			}
		}
		
		public static bool CheckUserUseAction(PlayerObject target)
		{
			if (!dictUserFreeActions.ContainsKey(target))
			{
				return false;
			}
			// Example: a use at 10.0 s read at 10.3 s gives true, while a read at 10.6 s gives
			// false.
			return Time.realtimeSinceStartup - dictUserFreeActions[target] < 0.5f;
		}

		public static void Step (PlayerObject target)
		{
			if (target.state.state.value != PlayerState.Hanged) {
				return;
			}
			if (target.freeProgress.value >= 1.0f) {
				ActionManager.Do (target, ActionManager.PlayerAction.SetState, PlayerState.Wounded);
				// Progress is zeroed after release so the next hanging starts from empty.
				target.freeProgress.value = 0.0f;
			}
			// Sent on every step for a hanged player, including just after release, when it
			// carries 0.
			ActionManager.Do (target, ActionManager.PlayerAction.Free, target.freeProgress.value);
		}
	}
}
