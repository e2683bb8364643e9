/*
 * Keeps UI root panels keyed by their runtime type's full name and switches which of them are
 * shown. RegisterAll fills the pool from the direct children of a root object, putting UIRootNode
 * components in the main map and UIPopUpWindow components in a second map. Activate shows the
 * panels whose types are passed and hides the rest. Keys listed through DoNotDeactivate or
 * DoNotAnimate are exempt only for the next Activate call, because both lists are cleared at its
 * end. The static not_deactivate array is a separate exemption, read by DeactivateAll and copied
 * in by the state machine before each state change.
 */
using System;
using System.Collections.Generic;
using GameCore.UI.Common;
using GameCore.UI.LevelUp;
using GameCore.UI.Rewards;
using UnityEngine;
using GameCore.Tools;

namespace GameCore.Common {
	public class PanelPool : MonoBehaviour {
		/// <summary>
		/// Keys are type full names and Register overwrites an existing key, so at most one panel
		/// of each type is held.
		/// </summary>
		private Dictionary<string, MonoBehaviour> panel_pool=new Dictionary<string, MonoBehaviour>();
		private Dictionary<string, MonoBehaviour> pop_up_windows=new Dictionary<string, MonoBehaviour>();
		/// <summary>
		/// Full names that Activate leaves as they are unless the same type is also passed in. The
		/// list is emptied after every Activate.
		/// </summary>
		private List<string> donotdeactivate=new List<string>();
		private List<string> donotanimatewindow=new List<string>();
		/// <summary>
		/// Types that DeactivateAll skips. StateMachine adds them to the per-call exemption list
		/// before every transition, so Activate also leaves them alone.
		/// </summary>
		public static Type[] not_deactivate=new Type[]{};
		
		/// <summary>
		/// Returns null when the type was never registered, or when Unity reports the stored
		/// component as destroyed.
		/// </summary>
		public T Get<T>() where T : MonoBehaviour, UIRootNode{
			if (panel_pool != null) {
				string key=typeof(T).FullName; 
				if (panel_pool.ContainsKey(key) && panel_pool[key] != null) {	
					return panel_pool[key] as T;
				}
			} 
			return null;
		}
			
		public MonoBehaviour GetByName(string name){
			if (panel_pool != null) {
				if (panel_pool.ContainsKey(name) && panel_pool[name] != null) {	
					return panel_pool[name];
				}
				Debug.Log("PanelPool.GetByName failed for "+name);
			} 
			return null;
		}
			
		public void DeactivateAll() {
			foreach (MonoBehaviour panel in panel_pool.Values) {
				// The match is on the exact runtime type, so a subclass of a listed type is still
				// hidden.
				if(IsNotDeactivated(panel.GetType()))continue;
				if (panel!=null && panel.gameObject!=null && panel.gameObject.activeSelf==true) {
					panel.gameObject.SetActive(false);
				}
			} 
		}
			
		public void DoNotDeactivate(params Type[] panels){
			foreach (Type t in panels) {
				donotdeactivate.Add(t.FullName);
			}
		}
		
		public void DoNotAnimate(params Type[] panels){
			foreach (Type t in panels) {
				donotanimatewindow.Add(t.FullName);
			}
		}
		
		/// <summary>
		/// Example: after DoNotDeactivate(typeof(UIMainMenu)), Activate(typeof(UISettings)) shows
		/// settings and leaves the main menu as it was. Every other ordinary panel is hidden.
		/// </summary>
		public void Activate(params Type[] panels){
			var enabled=new List<string>();
			foreach (Type t in panels) {
				enabled.Add(t.FullName);
			}
			List<string> dontanimate=new List<string>();
			// The level-up and reward panels are skipped entirely, so this method never changes
			// their visibility. Both static instances must exist before this point.
			dontanimate.Add(UILevelUp.instance.GetType().FullName);
			dontanimate.Add(UIRewards.instance.GetType().FullName);
			
			MonoBehaviour active=null;
			MonoBehaviour enabledwin=null;
			foreach(string key in panel_pool.Keys) {
				if(dontanimate.Contains(key))continue;
				// An exempt key that was also passed in is still processed, so it can be switched
				// on.
				if(!enabled.Contains(key) && donotdeactivate.Contains(key)) continue;
				// Pop-ups not excluded through DoNotAnimate are not switched on or off by this
				// call. Only their current and requested panels are recorded.
				if (pop_up_windows.ContainsKey(key) && !donotanimatewindow.Contains(key)) {
					if (panel_pool[key].gameObject.activeSelf==true) {
						active=panel_pool[key];
					}
					if (enabled.Contains(key)) {
						enabledwin=panel_pool[key];
					}
				} else {
					// Each remaining panel is made active exactly when its type was requested.
					GameTools.SetObjActive(panel_pool[key].gameObject, enabled.Contains(key));
				}
			}
			// Clearing here is why exemptions must be set immediately before each Activate call.
			donotdeactivate.Clear();
			donotanimatewindow.Clear();
		}
		
		/// <summary>
		/// Only turns the requested panel on. Other panels are not touched.
		/// </summary>
		public void Activate<T>() where T : MonoBehaviour, UIRootNode{
			if(panel_pool!=null){
				string key=typeof(T).FullName;
				if (panel_pool.ContainsKey(key) && panel_pool[key] != null) {					
					if(panel_pool[key].gameObject.activeSelf==false){
						panel_pool[key].gameObject.SetActive(true);
					}
				}
			}
			else Debug.Log("PanelPool is null");
		}
		
		public void ActivateSingle(Type panel){
			if(panel_pool!=null){
				string key=panel.FullName;
				if (panel_pool.ContainsKey(key) && panel_pool[key] != null) {					
					if(panel_pool[key].gameObject.activeSelf==false)
						panel_pool[key].gameObject.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// The key comes from the runtime type, so a panel is found under its concrete class name
		/// and not under a base class name.
		/// </summary>
		public void Register(MonoBehaviour panel) {
			if (panel_pool != null) {
				string key = panel.GetType().FullName; 
				panel_pool[key]=panel;
			}
		}
		
		public void RegisterPopUp(MonoBehaviour panel) {
			if (pop_up_windows != null) {
				string key = panel.GetType().FullName; 
				pop_up_windows[key]=panel;
			} 
		}
		
		/// <summary>
		/// Only direct children are examined. One child can be added to both maps if it carries
		/// both components.
		/// </summary>
		public void RegisterAll(GameObject root) {
			for(int i=0;i<root.transform.childCount;i++){
				GameObject item=root.transform.GetChild(i).gameObject;
				MonoBehaviour node=item.GetComponent<UIRootNode>() as MonoBehaviour;
				MonoBehaviour popup=item.GetComponent<UIPopUpWindow>() as MonoBehaviour;
				if(node!=null)Register(node);
				if(popup!=null)RegisterPopUp(popup);
			}
		}
		
		public bool IsNotDeactivated(Type st) {
			foreach(Type type in not_deactivate) {
				if (type==st) return true;
			}
			return false;
		}
	}
}
