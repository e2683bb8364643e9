/*
 * Shows a tooltip for itemTag after a finger has been held on this object for a quarter second.
 * OnPress records the press, starts the countdown and calls CheckPressAction, which picks a touch
 * lying near the object. Update then follows that finger each frame and drops it if it lifts or
 * drifts too far. Once the countdown ends, Update passes this object and the finger position to
 * TooltipManager on every frame. When tracking stops, it clears the manager's reference only if
 * the reference still points here.
 */
using UnityEngine;
using GameCore.UI;

namespace Galvaro.Tools
{
	public class GalvaroLongPress : MonoBehaviour
	{
		/// <summary>
		/// Three quarters of the larger of the collider's x and y sizes. For example, a 100x40
		/// collider accepts touches within 75 units.
		/// </summary>
		float pressDistance
		{
			get
			{
				Vector3 scaleVector = GetComponent<BoxCollider> ().size;

				return Mathf.Max (scaleVector.x, GetComponent<BoxCollider> ().size.y) * 0.75f;
			}
		}

		const float longPressTimerValue = 0.25f;
		const float maxDivPressPosition = 20f;

		float timer;

		bool isPressedStatus;

		/// <summary>
		/// -1 means no finger is tracked and 0 or above is a touch id. Update also treats -2 as
		/// following the left mouse button.
		/// </summary>
		int fingerId = -1;
		Vector3 pressFingerPosition = Vector3.zero;

		public string itemTag = string.Empty;

		void OnPress(bool isPressed)
		{
			if (isPressed) 
			{
				isPressedStatus = true;
				timer = longPressTimerValue;
				CheckPressAction ();
			} 
			else 
			{
				isPressedStatus = false;
			}
		}

		void CheckPressAction()
		{
			if (string.IsNullOrEmpty(itemTag)) return;
			UILogList.Log ("Input.touchCount = " + Input.touchCount.ToString(), UILogList.Tag.None);

			if(Input.touchCount <= 0) return;

			for(int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);

				// Both positions are in the same centred UIRoot space. If several touches qualify,
				// the last one in the touch list wins.
				if(Vector3.Distance(GalvaroComonTool.GetTouchPosition(touch.position), GalvaroComonTool.GetRelativeLocalPosition(transform, UnityEngine.Camera.main.transform)) <= pressDistance)
				{
					fingerId = touch.fingerId;
					pressFingerPosition = GalvaroComonTool.GetTouchPosition(touch.position);

					UILogList.Log ("Finger founded = " + fingerId.ToString(), UILogList.Tag.None);
				}
			}
		}

		void Update()
		{
			Vector3 fingerCurrentPosition = Vector3.zero;

			if (fingerId == -2) 
			{
				if(Input.GetMouseButton(0))
				{
					fingerCurrentPosition = GalvaroComonTool.GetTouchPosition(Input.mousePosition);
				}
				else
				{
					fingerId = -1;
				}
			} 
			else if(fingerId >= 0)
			{
				bool isFound = false;
				if(Input.touchCount > 0)
				{
					for(int i = 0; i < Input.touchCount; i++)
					{
						Touch touch = Input.GetTouch(i);

						if(touch.fingerId == fingerId)
						{
							isFound = true;
							fingerCurrentPosition = GalvaroComonTool.GetTouchPosition(touch.position);
							break;
						}
					}
				}

				if(!isFound)
				{
					fingerId = -1;
				}
			}

			if (fingerId != -1) 
			{
				// Drift is measured from where the finger was first found, so a slow slide still
				// cancels once it has moved more than 20 units in total.
				if(Vector3.Distance(fingerCurrentPosition, pressFingerPosition) > maxDivPressPosition)
				{
					fingerId = -1;
				}

				if(string.IsNullOrEmpty(itemTag))
				{
					fingerId = -1;
				}
			}

			if (fingerId != -1) 
			{
				// While the press is held, the countdown runs and nothing is shown. After that,
				// the tooltip is reissued every frame at the current finger position.
				if (isPressedStatus && timer > 0)
				{
					timer -= Time.deltaTime;
					return;
				}

				TooltipManager.instance.objPressDescription = gameObject;
				TooltipManager.instance.ShowItemDescription (itemTag, fingerCurrentPosition);
			}
			else
			{
				// The reference is cleared only if no other object has since taken it over.
				if(TooltipManager.instance.objPressDescription == gameObject)
				{
					TooltipManager.instance.objPressDescription = null;
				}
			}
		}
	}
}
