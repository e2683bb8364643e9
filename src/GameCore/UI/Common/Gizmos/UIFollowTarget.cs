using Galvaro.Tools;
using UnityEngine;

namespace GameCore.UI.Common.Gizmos
{
	/// <summary>
	/// Keeps a UI widget over a world object: each frame the target is projected through the camera
	/// that draws it onto the screen, placed there in the UI camera's space, then shifted by
	/// relativePosition.
	/// </summary>
	public class UIFollowTarget : MonoBehaviour
	{
		public Transform target;

		/// <summary>
		/// Offset in UI units from the point over the target, e.g. 150 up for a name tag.
		/// </summary>
		public Vector3 relativePosition;

		Camera worldCamera;
		Camera uiCamera;

		void LateUpdate()
		{
			if (target == null)
			{
				return;
			}
			if (worldCamera == null)
			{
				worldCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
			}
			if (uiCamera == null)
			{
				uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			}
			if (worldCamera == null || uiCamera == null)
			{
				return;
			}

			transform.localPosition = GetUIPosition(worldCamera, uiCamera, target, transform.parent) + relativePosition;
		}

		/// <summary>
		/// The point over target in the local space of pointer's parent, taken relative to pointer:
		/// how far, in UI units, the target appears from the pointer.
		/// </summary>
		public static Vector3 GetActualPosition(Camera worldCam, Camera uiCam, Transform target, Transform pointer)
		{
			Vector3 position = GetUIPosition(worldCam, uiCam, target, pointer.parent);
			Vector3 pointerPosition = pointer.localPosition;
			return new Vector3(position.x - pointerPosition.x, position.y - pointerPosition.y, 0f);
		}

		/// <summary>
		/// Projects target to the world camera's viewport, turns that into UI units around the UI
		/// camera (the screen centre), as GalvaroComonTool.GetTouchPosition does for touches, and
		/// expresses it in space's local coordinates, on the UI plane (z = 0).
		/// </summary>
		static Vector3 GetUIPosition(Camera worldCam, Camera uiCam, Transform target, Transform space)
		{
			Vector3 viewport = worldCam.WorldToViewportPoint(target.position);
			float x = (viewport.x - 0.5f) * GalvaroComonTool.screenWidth;
			float y = (viewport.y - 0.5f) * GalvaroComonTool.screenHeight;
			if (space != null && space != uiCam.transform)
			{
				Vector3 spaceOrigin = GalvaroComonTool.GetRelativeLocalPosition(space, uiCam.transform);
				x -= spaceOrigin.x;
				y -= spaceOrigin.y;
			}
			return new Vector3(x, y, 0f);
		}
	}
}
