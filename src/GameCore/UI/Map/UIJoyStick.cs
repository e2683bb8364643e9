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
		float offsetX;
		float offsetY;

		/// <summary>
		/// Zero while the stick is not held.
		/// </summary>
		public Vector2 GetTouchPosition
		{
			get
			{
				if (!pressed || radius <= 0)
				{
					return new Vector2(0f, 0f);
				}

				float x = offsetX / radius;
				float y = offsetY / radius;
				float length = (float)System.Math.Sqrt(x * x + y * y);
				if (length > 1f)
				{
					x /= length;
					y /= length;
				}
				return new Vector2(x, y);
			}
		}

		/// <summary>
		/// Drops the current press, e.g. when the map screen opens.
		/// </summary>
		public void Reset()
		{
			pressed = false;
			offsetX = 0f;
			offsetY = 0f;
		}

		void OnPress(bool isDown)
		{
			// A new press starts from the stick's centre; a release lets it go.
			offsetX = 0f;
			offsetY = 0f;
			pressed = isDown;
		}

		void OnDrag(Vector2 delta)
		{
			if (!pressed)
			{
				return;
			}
			offsetX += delta.x;
			offsetY += delta.y;
		}

		void OnDisable()
		{
			Reset();
		}
	}
}
