/*
 * Converts screen-pixel positions into UIRoot units centred on the screen, and sums a transform's
 * local positions up its hierarchy, so that a touch and a widget can be compared in the same
 * space.
 */
using UnityEngine;

namespace Galvaro.Tools
{
	public class GalvaroComonTool : MonoBehaviour
	{
		public static float screenHeight
		{
			get
			{
				return UIRoot.list[0].activeHeight;
			}
		}

		public static float screenWidth
		{
			get
			{
				// The width comes from the UIRoot height and the pixel aspect ratio. For example,
				// an activeHeight of 768 on a 2048x1536 screen gives 1024.
				return screenHeight * ((float) Screen.width / (float) Screen.height);
			}
		}

		public static Vector3 GetTouchPosition(Vector2 localPos)
		{
			return GetTouchPosition (Vector3.right * localPos.x + Vector3.up * localPos.y);
		}

		public static Vector3 GetTouchPosition(Vector3 localPos)
		{
			// Viewport coordinates run from 0 to 1, so subtracting 0.5 puts the screen centre at
			// zero. For example, viewport x 0.75 with a screenWidth of 1024 gives 256.
			return Vector3.right * ((Camera.main.ScreenToViewportPoint (localPos).x - 0.5f) * screenWidth) +
				Vector3.up * ((Camera.main.ScreenToViewportPoint (localPos).y - 0.5f) * screenHeight);
		}

		public static Vector3 GetRelativeLocalPosition(Transform item, Transform relativeAnchor)
		{
			Vector3 pos = item.localPosition;

			// Adds up local positions up to the anchor (not its own) or the root; rotation and
			// scale are ignored.
			while(item != null && item.parent != relativeAnchor)
			{
				if(item.parent == null)
				{
					return pos;
				}

				item = item.parent;
				pos += item.localPosition;
			}

			return pos;
		}
	}
}
