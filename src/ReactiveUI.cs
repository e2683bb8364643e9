using GameCore.Tools;
using Galvaro.Tools;
using UnityEngine;

/// <summary>
/// Extension forms of GameTools and GalvaroTweensAnimator helpers for widgets, objects and tweens.
/// </summary>
public static class ReactiveUI
{
	/// <summary>
	/// Shows or hides the component's object; SetActive is only called on a change.
	/// </summary>
	public static void SetActiveSafe(this Component component, bool active)
	{
		if (component != null)
		{
			GameTools.SetObjActive(component.gameObject, active);
		}
	}

	public static void SetActiveSafe(this GameObject obj, bool active)
	{
		GameTools.SetObjActive(obj, active);
	}

	public static void SetObjActive(this GameObject obj, bool active = true)
	{
		GameTools.SetObjActive(obj, active);
	}

	public static void PlayFormStart(this UITweener tween)
	{
		GalvaroTweensAnimator.PlayFormStart(tween);
	}

	public static void SetNull(this UITweener tween)
	{
		GalvaroTweensAnimator.SetNull(tween);
	}
}
