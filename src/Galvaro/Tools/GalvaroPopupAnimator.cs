/*
 * Plays a scale-and-fade pop-in each time the object is enabled, and the same tweens in reverse on
 * Hide, also fading an optional dark background. Awake builds the tweens once, guarded by
 * isAwaked. OnEnable and Hide call Awake themselves so that they work even if they run before
 * Unity's Awake. Hide deactivates objDeactivateOnHide, or this object if that is null, once the
 * reversed scale tween ends.
 */
using UnityEngine;
using GameCore.Tools;

namespace Galvaro.Tools
{
	public class GalvaroPopupAnimator : MonoBehaviour 
	{
		const float duration = 0.2f;

		const float darkAlphaValue = 0.94f;

		bool isAwaked = false;
		public UIWidget wgtDarkAlphaBackground;
		public float darkMultiplyer = 1;

		public GameObject objDeactivateOnHide;

		TweenScale TS = null;
		TweenAlpha TA = null;
		TweenAlpha TA_background = null;

		void Awake()
		{
			if(isAwaked) return;
			isAwaked = true;

			if(TS == null)
			{
				TS = NGUITools.AddMissingComponent<TweenScale>(gameObject);
				TA = NGUITools.AddMissingComponent<TweenAlpha>(gameObject);

				TS.from             = Vector3.zero;
				TS.to               = Vector3.one;
				TS.duration         = duration;
				TS.animationCurve   = ResourceCollection.TweensCollection.inst.curveJump;

				TA.from             = 0;
				TA.to               = 1;
				TA.duration         = duration;
				TA.animationCurve   = ResourceCollection.TweensCollection.inst.semiWave;


				if(wgtDarkAlphaBackground != null)
				{
					TA_background = NGUITools.AddMissingComponent<TweenAlpha>(wgtDarkAlphaBackground.gameObject);

					TA_background.from              = 0;
					// With the defaults the background ends at alpha 0.94, and a darkMultiplyer of
					// 0.5 gives 0.47. The value is read only here, so later changes have no
					// effect.
					TA_background.to                = darkAlphaValue * darkMultiplyer;
					TA_background.duration          = duration;
					TA_background.animationCurve    = ResourceCollection.TweensCollection.inst.semiWave;
				}
			}
		}

		void OnEnable()
		{
			Awake ();

			// Clearing onFinished drops any pending Hide callback, so re-enabling the popup
			// mid-hide does not deactivate it.
			TS.onFinished.Clear ();
			GalvaroTweensAnimator.PlayFormStart (new UITweener[]{ TS, TA, TA_background });
		}

		public void Hide()
		{
			Awake ();

			GalvaroTweensAnimator.PlayFormEnd (new UITweener[]{ TS, TA, TA_background });

			TS.onFinished.Clear ();
			EventDelegate.Add (TS.onFinished, delegate 
			{
				// Only a tween that ended near its start pose, which is a finished reverse play,
				// deactivates anything.
				if(TS.tweenFactor < 0.1f)
				{
					if(objDeactivateOnHide == null)
					{
						GameTools.SetObjActive(gameObject, false);
					}
					else
					{
						GameTools.SetObjActive(objDeactivateOnHide, false);
					}

					TS.onFinished.Clear ();
				}
			});
		}
	}
}
