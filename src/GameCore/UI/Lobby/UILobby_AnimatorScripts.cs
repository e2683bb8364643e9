/*
 * Drives the lobby intro animations for one survivor card and for the maniac sprite, both built on
 * NGUI tweeners. On its first Awake, each class collects its tweeners into a list, and
 * GalvaroTweensAnimator plays, resets or finishes that list. Every public method calls Awake
 * first, so it works even when called before Unity has woken the component. The character card is
 * filled from GameSessionData.palyerSurvivals by index through InitParams. Its avatar slide
 * distance is recomputed from the label widths before each play or finish.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GameCore.Data;
using ResourceCollection;
using GameCore.Common;
using Galvaro.Tools;
using GameCore.Tools;
using GameCore.Common.AudioSystem;

 


namespace GameCore.UI.Lobby
{
	public class UILobby_CharAnimator : MonoBehaviour
	{
		const float speedUpAnimations = 2f; // >1

		public UI2DSprite sprCharacter;
		public UI2DSprite objAvatar;
		public UILabel labelPlayerName;
		public UILabel labelCharacterName;
		public TweenAlpha taShadow;
		public UI2DSprite sprLoadingChar;
		int charNum;
		bool isAwaked;
		/// <summary>
		/// Tweeners in the order PrepareTween added them; this one list is what
		/// GalvaroTweensAnimator plays, nulls or finishes.
		/// </summary>
		List<UITweener> tweensAnimation = new List<UITweener>();

		void Awake()
		{
			// Public methods call Awake explicitly, so this guard stops the tweeners from being
			// added to the list twice.
			if (isAwaked)
			{
				return;
			}
			isAwaked = true;

			PrepareTween(sprCharacter.GetComponent<TweenColor>(), 1, 1);
			PrepareTween(sprCharacter.GetComponent<TweenAlpha>(), 1, 0);

			PrepareTween(objAvatar.GetComponent<TweenScale>(), 0.5f, 2f);
			PrepareTween(objAvatar.GetComponent<TweenPosition>(), 0.5f, 2.5f);
			PrepareTween(labelPlayerName.GetComponent<TweenPosition>(), 0.5f, 2.5f);
			PrepareTween(labelCharacterName.GetComponent<TweenPosition>(), 0.5f, 2.5f);

			PrepareTween(labelPlayerName.GetComponent<TweenAlpha>(), 0.5f, 2.5f);
			PrepareTween(labelCharacterName.GetComponent<TweenAlpha>(), 0.5f, 2.5f);

			PrepareTween(taShadow, 0.5f, 2.5f);
		}

		void Update()
		{
			// Cross-fades the loading placeholder against the character art, e.g. character alpha
			// 0.3 gives loading alpha 0.7.
			sprLoadingChar.alpha = 1f - sprCharacter.alpha;
		}

		public void InitParams(int num)
		{
			charNum = num;

			// num must be a valid index into palyerSurvivals, and its characterId a valid key into
			// CharactersStorage.Characters.
			labelCharacterName.text = CharactersStorage.Characters[GameSessionData.palyerSurvivals[charNum].characterId].name;
			CharactersCollection.GetCharacterImageHd(GameSessionData.palyerSurvivals[charNum].characterId, sprCharacter);
			labelPlayerName.text = GameSessionData.palyerSurvivals[charNum].playerName;
			objAvatar.sprite2D = GameSessionData.palyerSurvivals[charNum].playerAvatar;

			// For the current player, the player's avatar set just above is replaced by the
			// character's avatar.
			if (GameSessionData.palyerSurvivals[charNum].isCurrentPlayer)
			{
				CharactersCollection.GetCharacterAvatar(GameSessionData.palyerSurvivals[charNum].characterId, objAvatar);
			}
		}
		public string ReturnDebug()
		{
			return charNum.ToString();
		}

		public void PlayFormStart()
		{
			Awake();

			ResetPositionTweeners();
			GalvaroTweensAnimator.PlayFormStart(tweensAnimation);
			AudioManager.Play(AudioList.WindowOpenWind, 1.25f);
		}

		public void SetNull()
		{
			Awake();
			GalvaroTweensAnimator.SetNull(tweensAnimation);
		}

		public void SetFinish()
		{
			Awake();
			ResetPositionTweeners();
			GalvaroTweensAnimator.SetFinish(tweensAnimation);
		}

		void ResetPositionTweeners()
		{
			// Refreshes label layout so the widths below match the text set in InitParams.
			labelPlayerName.UpdateNGUIText();
			labelCharacterName.UpdateNGUIText();

			// Half the wider label plus 40 of padding, e.g. widths 120 and 200 give (200 + 40) *
			// 0.5 = 120, so the avatar tweens to (-120, 0, 0).
			float x = (Mathf.Max(labelPlayerName.width, labelCharacterName.width) + 40f) * 0.5f;

			// from - обратная анимация
			objAvatar.GetComponent<TweenPosition>().from = Vector3.zero;
			objAvatar.GetComponent<TweenPosition>().to = Vector3.left * x;
 
		}


		void PrepareTween(UITweener t, float duration, float delay)
		{
			// Timings are halved, e.g. PrepareTween(t, 0.5f, 2.5f) gives duration 0.25 and delay
			// 1.25.
			t.duration = duration * 0.5f;
			t.delay = delay * 0.5f;
			tweensAnimation.Add(t);
		}
	}


	public class UILobby_ManiakAnimator : MonoBehaviour
	{
		public UI2DSprite sprManiak;
		bool isAwaked;
		List<UITweener> tweensAnimation = new List<UITweener>();

		void Awake()
		{
			if (isAwaked)
			{
				return;
			}
			isAwaked = true;

			tweensAnimation.Add(sprManiak.GetComponent<TweenColor>());
			tweensAnimation.Add(sprManiak.GetComponent<TweenAlpha>());
			// Unlike the character card, the maniac's tweeners are put into their start state as
			// soon as they are collected.
			GalvaroTweensAnimator.SetNull(tweensAnimation);
		}

		public void PlayFormStart()
		{
			Awake();
			GalvaroTweensAnimator.PlayFormStart(tweensAnimation);
		}

		public void SetNull()
		{
			Awake();
			GalvaroTweensAnimator.SetNull(tweensAnimation);
		}

		public void SetFinish()
		{
			Awake();
			GalvaroTweensAnimator.SetFinish(tweensAnimation);
		}
	}

}
