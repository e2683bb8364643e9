/*
 * Holds a bots flag and stores the control scheme in PlayerPrefs under a fixed key. That key has
 * no player prefix, so the scheme is shared across players.
 */
using UnityEngine;
using GameCore.Enums;



namespace GameCore.Common {
	public class SettingsController : MonoBehaviour {

		public bool bots = true;

		private static SettingsController instanceValue;
		public static SettingsController instance {
			get {
				if (instanceValue == null) {
					// Found under the "/StateMachine" object on first access, then cached.
					instanceValue = GameObject.Find("/StateMachine").GetComponentInChildren<SettingsController>();
				}
				return instanceValue;
			}
		}

		public ControlType controlType{
			get{
				// A missing key defaults to 1, so joystick is the default. Any stored value other
				// than 1 reads as touch.
				int tmp=PlayerPrefs.GetInt("ControlType_Joystick",1);
				if(tmp==1){
					return ControlType.Joystick;
				} else return ControlType.Touch;
			}
			set{
				int tmp=0;
				if(value==ControlType.Joystick){
					tmp=1;
				}
				PlayerPrefs.SetInt("ControlType_Joystick",tmp);
			}
		}
	}
}
