/*
 * Runs the onClick and onPress delegate lists on NGUI click and press events while isEnabled is
 * true, ignoring events whose UICamera touch id is -2 or -3.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Galvaro.Tools
{
	public class GalvaroSimpleButton : MonoBehaviour 
	{
		public bool isEnabled = true;

		public List<EventDelegate> onClick = new List<EventDelegate> ();

		[System.NonSerialized] public List<EventDelegate> onPress = new List<EventDelegate> ();

		float lastTime;

		void OnClick()
		{
			float realTime = Time.realtimeSinceStartup;

			// Clicks within 0.05 s of the last accepted click are dropped. lastTime advances only
			// when a click runs, so rejected clicks do not extend the window.
			if (realTime - lastTime < 0.05f)
				return;

			if (isEnabled && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3) 
			{
				EventDelegate.Execute (onClick);

				lastTime = realTime;
			}
		}

		void OnPress(bool isPressed)
		{
			if(isEnabled && isPressed && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
			{
				EventDelegate.Execute (onPress);
			}
		}
	}
}
