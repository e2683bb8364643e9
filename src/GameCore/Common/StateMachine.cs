/*
 * Singleton that drives the top-level screen flow. Awake registers the instance, applies global
 * quality and sleep settings, builds a PanelPool from the children of "/UI Root/Camera" and enters
 * MainMenu. Assigning State runs the private setter, which records history, saves characters,
 * shows the panel for the new state, starts its background music and sets StateScreen. InitGame
 * and DestroyGame add and remove the "Bunker" scene through coroutines on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameCore.Data;
using GameCore.UI.Common;
using GameCore.UI.Lobby;
using GameCore.UI.MainMenu;
using GameCore.UI.Map;
using GameCore.UI.Rewards;
using GameCore.Server;
using GameCore.UI.CharacterSelection;
using GameCore.Server.Game;
using GameCore.Common.AudioSystem;

namespace GameCore.Common {
	public class StateMachine : MonoBehaviour {
		public enum GameState {
			MainMenu,
			Game,
			GameQuit,
			Settings,
			Error,
			Lobby,
			CharacterSelection,
			Rewards,
		}
       
		/// <summary>
		/// Game object of the panel shown for the current state. It is not updated for states
		/// without a case in the setter.
		/// </summary>
		public static GameObject StateScreen;
		private static StateMachine instance;
		/// <summary>
		/// Starting at Error means the first switch to MainMenu passes the equality check in the
		/// setter. It also means that switch skips the character save.
		/// </summary>
		private GameState mState = GameState.Error;
		/// <summary>
		/// Set at the start of a transition, while mState changes only at its end, so StateNext
		/// reports the target while the setter is still running.
		/// </summary>
		private GameState mStateNext = GameState.Error;

		[NonSerialized]
		public PanelPool panel_pool;
		
		private float main_request_time=60;
		private float main_request_timer=60;
		
		void Awake () {
			// Assigned first so that the static State and PanelPool accessors work during the rest
			// of Awake, including InitMainScene.
			instance=this;
			PlayerPrefs.SetInt("VersionCode",ActionManager.Instance.VersionCode);
			
			QualitySettings.vSyncCount = 0;
			QualitySettings.antiAliasing = 0;
			Application.runInBackground = true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			// The pool must exist and be filled before InitMainScene, because the state setter
			// calls panel_pool.Activate.
			panel_pool=NGUITools.AddMissingComponent<PanelPool>(this.gameObject);
			panel_pool.RegisterAll(GameObject.Find("/UI Root/Camera").gameObject);
			Log.IsWriteToScreen=false;

			InitMainScene();
		}		
		
		public void InitMainScene() {
			state=GameState.MainMenu;
		}
			
		public void InitGame() {
			UIRewards.ResetRewards();
			
			Instance.StartCoroutine(Instance.LoadGameScene());
		}
		
		public void DestroyGame() {
			Instance.StartCoroutine(Instance.UnloadGameScene());			
		}

		IEnumerator LoadGameScene()
		{			
			UILoadingScreen.instance.Show();
			yield return new WaitForSeconds(.1f);

			// Loaded additively, so the current scene and its UI stay loaded.
			var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Bunker", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			while(!async.isDone)
			{
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(.5f);

			// Level.instance is read only after the load has finished and a further half second
			// has passed.
			GameLogic.Init(Level.instance.levelData);
			ActionManager.LobbyInput(ActionManager.LobbyAction.Start);
		}

		IEnumerator UnloadGameScene()
		{
			var async = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Bunker");
			while(!async.isDone)
			{
				yield return new WaitForFixedUpdate();
			}
		}
							
		public static StateMachine Instance {
			get {
				if (instance != null) {
					return instance;
				} 
				return null;
			}
		}
		
		/// <summary>
		/// Reads Error before Awake has run. Writes made then are only logged.
		/// </summary>
		public static GameState State {
			get {
				if (instance != null) {
					return instance.state;
				} else {
                    return GameState.Error;
				}
			}
			set {
				if (instance != null) {
					instance.state=value; 
				} else {
                    Debug.Log("Error: StateMachine is not initializet yet (State.set)");
				}
			}
		}
				
		private GameState state {
			get { 
                return mState; 
			} 
			set { 
				// Assigning the current state again does nothing, so history, music and the save
				// are not repeated.
				if(state==value) return;
				StateHistory.UpdateState(value);
				mStateNext=value;
				
				// Runs before the switch so the static exemptions are in place when Activate is
				// called below.
				SetNotDeactivatedPanels();
				CharactersStorage.Init();
				
				// Skipped only when the previous state is Error, which is the case on the first
				// transition.
				if(mState!=GameState.Error) {
					CharactersStorage.Save();
				}
				
				// GameQuit, Error and Rewards have no case. They only update history, the save and
				// mState, and leave panels and StateScreen as they were.
				switch (value) {
				case GameState.MainMenu:
					panel_pool.Activate(typeof(UIMainMenu));
					AudioManager.PlayBackground(AudioList.BackgroundMain);
					StateScreen=panel_pool.Get<UIMainMenu>().gameObject;
					break;
				case GameState.Settings:
					// The main menu keeps its current visibility under the settings panel.
					panel_pool.DoNotDeactivate(typeof(UIMainMenu));
					panel_pool.Activate(typeof(UISettings));
					AudioManager.PlayBackground(AudioList.BackgroundMain);
					StateScreen=panel_pool.Get<UISettings>().gameObject;
					break;
				case GameState.Game:
					panel_pool.Activate(typeof(UIMap));
					AudioManager.PlayBackground(AudioList.BackgroundBattle);
					StateScreen=panel_pool.Get<UIMap>().gameObject;
					break;
				case GameState.Lobby:
					panel_pool.Activate(typeof(UILobby));
					AudioManager.PlayBackground(AudioList.BackgroundMain);
					StateScreen=panel_pool.Get<UILobby>().gameObject;
					break;		
				case GameState.CharacterSelection:
					panel_pool.Activate(typeof(UICharacterSelection));
					AudioManager.PlayBackground(AudioList.BackgroundMain);
					StateScreen=panel_pool.Get<UICharacterSelection>().gameObject;
					break;
				}
				mState=value;			
			}
		}
		
		public static GameState StateNext {
			get {
				if (instance != null) {
					return instance.mStateNext;
				} else {
					return GameState.Error;
				}
			}
		}
		
		void DeactivateAllPanels() {
			Debug.Log ("DeactivateAllPanels");
			panel_pool.DeactivateAll();
		}
		
		void SetNotDeactivatedPanels() {
			foreach(Type type in PanelPool.not_deactivate){
				panel_pool.DoNotDeactivate(type);
			}
		}
		
		public static PanelPool PanelPool {
			get {
				if (instance != null) {
					return instance.panel_pool;
				} else {
					return null;
				}
			}
		}
	}
}
