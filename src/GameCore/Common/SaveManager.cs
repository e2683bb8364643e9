/*
 * Wraps PlayerPrefs so every value is stored under a key prefixed with the current player id. This
 * keeps separate players' values apart on one device. Setters write to disk immediately, and
 * getters fall back to a default when the prefixed key is missing.
 */
using UnityEngine;
using GameCore.Server;
using GameCore.Data;
using System.Text;
using ResourceCollection;
using MiniJSON;



namespace GameCore.Common {
	public class SaveManager : MonoBehaviour {
		/// <summary>
		/// Key names meant to be passed to the methods below, which add the player prefix.
		/// </summary>
		public class Keys {
			public static string PlayerName = "Player_Name";
			public static string SoundsBundle = "sounds_loaded_version_";
			public static string MusicOnOffValue = "MusicOnOffValue";
			public static string SoundOnOffValue = "SoundOnOffValue";
			public static string HighPerformanceMod = "HighPerformanceMod";
			public static string SettingsTab = "settings_tab";
		}

		void Awake(){
			BaseInitialization();
		}

		public static void SetSaveInt(string key,int value){
			PlayerPrefs.SetInt(PlayerKey(key),value);
			PlayerPrefs.Save();
		}
		
		public static int GetSaveInt(string key,int def){
			// A value never saved for this player returns def, even if another player saved the
			// same key.
			if(!PlayerPrefs.HasKey(PlayerKey(key))) return def;
			return PlayerPrefs.GetInt(PlayerKey(key));
		}
		
		public static void SetSaveString(string key,string value){
			PlayerPrefs.SetString(PlayerKey(key),value);
			PlayerPrefs.Save();			
		}
		
		public static string GetSaveString(string key){
			// A missing key reads as an empty string rather than null.
			if(!PlayerPrefs.HasKey(PlayerKey(key))) return string.Empty;
			return PlayerPrefs.GetString(PlayerKey(key));
		}	

		/// <summary>
		/// Example: player id 7 and key "settings_tab" give "7_settings_tab".
		/// </summary>
		public static string PlayerKey(string key){
			return string.Format("{0}_{1}",GameCore.Data.Player.id.ToString(),key);
		}
		
		public void BaseInitialization(){

		}
	}
}
