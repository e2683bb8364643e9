using UnityEngine;

namespace GameCore.UI.Map
{
	/// <summary>
	/// On-screen stick. NGUI delivers OnPress and OnDrag to it while a finger or the mouse holds it;
	/// GetTouchPosition is the offset from where the press began, in stick radii, at most 1 long.
	/// </summary>
	public class UIJoyStick : MonoBehaviour
	{
		/// <summary>
		/// Distance in UI units that counts as a full push.
		/// </summary>
		public float radius = 100f;

		bool pressed;
		Vector2 offset;

		/// <summary>
		/// Zero while the stick is not held.
		/// </summary>
		public Vector2 GetTouchPosition
		{
			get
			{
				if (!pressed || radius <= 0)
				{
					return Vector2.zero;
				}

				Vector2 position = offset / radius;
				float length = position.magnitude;
				return length > 1f ? position / length : position;
			}
		}

		/// <summary>
		/// Drops the current press, e.g. when the map screen opens.
		/// </summary>
		public void Reset()
		{
			pressed = false;
			offset = Vector2.zero;
		}

		void OnPress(bool isDown)
		{
			// A new press starts from the stick's centre; a release lets it go.
			offset = Vector2.zero;
			pressed = isDown;
		}

		void OnDrag(Vector2 delta)
		{
			if (!pressed)
			{
				return;
			}
			offset += delta;
		}

		void OnDisable()
		{
			Reset();
		}
	}
}
