/*
 * Static helpers that put NGUI tweeners into a fixed state. SetNull shows the start pose and stops
 * the tween, and SetFinish shows the end pose and stops it. PlayFormStart plays forward from the
 * start, and PlayFormEnd plays backward from the end. Each has list and array overloads that loop
 * into the single-tween version. The PlayForm and SetFinish versions skip null tweens, so arrays
 * with empty slots may be passed to them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Galvaro.Tools
{
	public class GalvaroTweensAnimator : MonoBehaviour 
	{
		public static void SetNull(List<UITweener> tweensAnimation)
		{
			foreach (UITweener thisTween in tweensAnimation)
			{
				SetNull (thisTween);
			}
		}

		public static void SetNull(params UITweener[] tweensAnimation)
		{
			for (int i = 0; i < tweensAnimation.Length; i++)
			{
				SetNull (tweensAnimation [i]);
			}
		}

		/// <summary>
		/// Every tween passed here must be non-null, including those reached through the list and
		/// array overloads.
		/// </summary>
		public static void SetNull(UITweener tweensAnimation)
		{
			tweensAnimation.Sample (0, true);
			tweensAnimation.ResetToBeginning ();
			tweensAnimation.enabled = false;
		}

		public static void SetFinish(List<UITweener> tweensAnimation)
		{
			foreach (UITweener thisTween in tweensAnimation)
			{
				SetFinish (thisTween);
			}
		}

		public static void SetFinish(params UITweener[] tweensAnimation)
		{
			for (int i = 0; i < tweensAnimation.Length; i++)
			{
				SetFinish (tweensAnimation [i]);
			}
		}

		public static void SetFinish(UITweener tweensAnimation)
		{
			if (tweensAnimation == null)
				return;

			// Resetting first and then sampling at 1 leaves the end pose on screen, and disabling
			// the tween keeps it there.
			tweensAnimation.ResetToBeginning ();
			tweensAnimation.Sample (1, true);
			tweensAnimation.enabled = false;
		}

		public static void PlayFormStart(List<UITweener> tweensAnimation)
		{
			foreach (UITweener thisTween in tweensAnimation)
			{
				if(thisTween != null) PlayFormStart (thisTween);
			}
		}

		public static void PlayFormStart(params UITweener[] tweensAnimation)
		{
			for (int i = 0; i < tweensAnimation.Length; i++)
			{
				if(tweensAnimation[i] != null) PlayFormStart (tweensAnimation [i]);
			}
		}

		public static void PlayFormStart(UITweener tweensAnimation)
		{
			if (tweensAnimation == null)
				return;
			
			// Setting the factor and sampling at 0 before playing makes the first rendered frame
			// the start pose, even if the tween was mid-play or running in reverse.
			tweensAnimation.tweenFactor = 0f;
			tweensAnimation.Sample (0, true);
			tweensAnimation.PlayForward ();
			tweensAnimation.enabled = true;
		}

		public static void PlayFormEnd(List<UITweener> tweensAnimation)
		{
			foreach (UITweener thisTween in tweensAnimation)
			{
				if(thisTween != null) PlayFormEnd (thisTween);
			}
		}

		public static void PlayFormEnd(params UITweener[] tweensAnimation)
		{
			for (int i = 0; i < tweensAnimation.Length; i++)
			{
				if(tweensAnimation[i] != null) PlayFormEnd (tweensAnimation [i]);
			}
		}

		public static void PlayFormEnd(UITweener tweensAnimation)
		{
			if (tweensAnimation == null)
				return;
			
			// This mirrors PlayFormStart: the tween jumps to its end pose and then plays back
			// towards its start.
			tweensAnimation.tweenFactor = 1f;
			tweensAnimation.Sample (1, true);
			tweensAnimation.PlayReverse ();
			tweensAnimation.enabled = true;
		}
	}
}
