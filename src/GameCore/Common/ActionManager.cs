/*
 * Static routing point for lobby, game and player actions, and the shared MonoBehaviour that other
 * classes use to run coroutines. LobbyInput, GameInput and Input pass the action and its loose
 * parameter array to LobbyLogic or GameLogic. LobbyOutput passes them to LobbyController, while
 * GameOutput, Do and Act pass them to the current Level. The class keeps no action state of its
 * own.
 */
using UnityEngine;

using GameCore.Data;
using GameCore.Server.Lobby;
using GameCore.Server.Game;
using GameCore.Common.Lobby;

namespace GameCore.Common
{
	public class ActionManager : MonoBehaviour
	{
		private static ActionManager manager;
		
		public int VersionCode;
		public string VersionPostfix;
		public bool isReleaseVersion;

		public enum LobbyAction
		{
			Join,
			Leave,
			Start,
			Update
		}

		public enum GameAction
		{
			Start,
			Spawn,
			Drop,
			End,
			Quit
		}

		public enum PlayerAction
		{
			Move,
			SetState,
			SetActivity,
			UseItem,
			UseAbility,
			CollectDrop,
			DropItem,
			Damage,
			Hang,
			Scream,
			Heal,
			Free,
			Repair,
			Unlock,
			Death
		}

		private bool is_awaked;
		void Awake()
		{
			// The flag is per component: it stops one instance from registering twice, but a
			// second ActionManager that wakes later still replaces manager.
			if(is_awaked)
				return;
			is_awaked=true;
			manager = this;
		}

		public static ActionManager Instance
		{
			get{
				// Lookup for callers that run before Awake; it stays null if no object named
				// StateMachine carries this component.
				if(manager==null)
				{
					var go = GameObject.Find("StateMachine");
					if(go!=null)
						manager = go.GetComponent<ActionManager>();
				}
				return manager;
			}
		}

		public static void LobbyInput(LobbyAction action, params object[] parameters)
		{
			LobbyLogic.Input(action, parameters);
		}

		public static void LobbyOutput(LobbyAction action, params object[] parameters)
		{
			LobbyController.Output(action, parameters);
		}

		public static void GameInput(GameAction action, params object[] parameters)
		{
			GameLogic.Input(action, parameters);
		}

		public static void GameOutput(GameAction action, params object[] parameters)
		{
			Level.instance.Output(action, parameters);
		}
		
		public static void Do(IMapObject target, PlayerAction action, params object[] parameters)
		{
			Level.instance.Do(target, action, parameters);
		}
		
		public static void Act(IMapObject actor, IMapObject target, PlayerAction action, params object[] parameters)
		{
			Level.instance.Act(actor, target, action, parameters);
		}

		public static void Input(PlayerObject player, PlayerAction action, params object[] parameters)
		{
			GameLogic.Input(player, action, parameters);
		}
	}
}
