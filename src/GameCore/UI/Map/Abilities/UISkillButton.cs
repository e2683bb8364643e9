/*
 * Skill button for one special ability. Awake wires the click and creates the binding collector
 * once. Init disposes the previous bindings, shows or hides the button for a null ability, loads
 * the skill icon and binds the cooldown to the button fill. A click plays a sound and sends
 * UseAbility for the local character.
 */
using UnityEngine;
using GameCore.Common.Game.Abilities;
using GameCore.Common;
using GameCore.Common.AudioSystem;

namespace GameCore.UI.Map.Abilities
{
	public class UISkillButton : MonoBehaviour
	{
		public BaseAbility ability;

		public UI2DSprite border;
		public UI2DSprite icon;

		public UIButton button;

		private ConnectionCollector tails;
		bool isAwaked;


		void Awake()
		{
			if (isAwaked)
			{
				return;
			}
			isAwaked = true;

			EventDelegate.Add(button.onClick, OnClick);
			this.tails = new ConnectionCollector();
		}

		public void Init(BaseAbility ability)
		{
			Awake();
			// Disposes the previous ability's cooldown binding, so a re-initialised button stops
			// following the old ability.
			Clear();

			this.ability = ability;

			button.SetActiveSafe(ability != null);

			// An empty slot hides the button and leaves a dimmed border at 0.35 alpha.
			border.alpha = ability == null ? 0.35f : 1;

			if (ability == null)
			{
				return;
			}

			ResourceCollection.CharactersCollection.GetSkill_Icon(ability.skillId, ability.skillLevel, icon);
			// The icon loaded into the icon sprite also becomes the button's normal sprite.
			button.normalSprite2D = icon.sprite2D;

			ability.cooldownCell.Bind(val =>
			{
				// Cooldown 0.4 gives fill 0.6, so the button fills as the cooldown runs down.
				button.GetComponent<UI2DSprite>().fillAmount = 1 - val;
			}).AddTo(this.tails);
		}

		private void Clear()
		{
			if (this.tails != null)
			{
				this.tails.Dispose();
			}
		}

		void OnDestroy()
		{
			Clear();
		}

		private void OnClick()
		{
			AudioManager.Play(AudioList.MenuClick);
			ActionManager.Input(Level.instance.characterController.playerObject, ActionManager.PlayerAction.UseAbility, ability);
		}
	}
}
