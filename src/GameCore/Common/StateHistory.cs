/*
 * Keeps a static back-stack of visited game states. It is used to find the previous state or the
 * most recent of several given states.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore.Common {
	public class StateHistory : MonoBehaviour {
		
		private static List<StateMachine.GameState> state_history=new List<StateMachine.GameState>();
		
		/// <summary>
		/// MainMenu empties the list. Re-entering a state already in the list cuts it back to that
		/// point, so [MainMenu, Lobby, CharacterSelection] followed by Lobby becomes [MainMenu,
		/// Lobby].
		/// </summary>
		public static void UpdateState(StateMachine.GameState state) {
			if(state == StateMachine.GameState.MainMenu){
				state_history.Clear();
			}
			else{
				for(int i=0;i<state_history.Count;++i){
					if(state_history[i]==state){
						state_history.RemoveRange(i,state_history.Count-i);
						break;
					}
				}
			}
			state_history.Add(state);
		}
		
		public static StateMachine.GameState GetLastState(params StateMachine.GameState[] states) {
			// With no arguments it returns the state before the current one, which needs at least
			// two entries.
			if(states.Length==0) return state_history[state_history.Count-2];
			// Scans newest to oldest and returns the first entry matching any argument, or
			// MainMenu if none matches.
			for(int i=state_history.Count-1;i>=0;i--) {
				for(int j=0;j<states.Length;++j) {
					if (state_history[i]==states[j]) return state_history[i];
				}
			}
			return StateMachine.GameState.MainMenu;
		}
		
	}
}
