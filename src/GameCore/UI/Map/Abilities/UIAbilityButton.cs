/*
 * World-space button for one ability on one map object. Init stores the pair and loads the icon by
 * ability id and the border by the carrier's role. It binds the ability's progress for this target
 * to the border fill and sets a follow offset by target type. Clicks go to the local character's
 * MoveController, and OnDestroy removes the click handler and disposes the progress binding.
 */
using Galvaro.Tools;
using System.Collections.Generic;
using UnityEngine;

using GameCore.Common.Game.Abilities;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.UI.Prefab;
using GameCore.UI.Common.Gizmos;
using GameCore.Common.Game.Controller;
using ResourceCollection;
using GameCore.Common;
using GameCore.Common.AudioSystem;

namespace GameCore.UI.Map.Abilities
{
	public class UIAbilityButton : MonoBehaviour
	{
		public IMapObject target;
		public BaseAbility ability;

		public GameObject container;
		public UIButton button;
		public UI2DSprite border;
		public UILabel text;

		private UIFollowTarget followValue;

		/// <summary>
		/// Fetches the UIFollowTarget on first use and caches it.
		/// </summary>
		UIFollowTarget follow { get { if (followValue == null) { followValue = this.gameObject.GetComponent<UIFollowTarget>(); } return followValue; } }

		private ConnectionCollector tails = new ConnectionCollector();

		public void Init(IMapObject target, BaseAbility ability, bool active = true)
		{
			this.target = target;
			this.ability = ability;

			text.text = ability.ability.title;
			button.normalSprite2D = Resources.Load<Sprite>("Textures/Actions/" + ability.ability.id);
			// Role's enum name is appended, e.g. role Maniac loads
			// "Textures/Actions/BorderManiac".
			border.sprite2D = Resources.Load<Sprite>("Textures/Actions/Border" + ability.carrier.state.role.ToString("G"));

			// Inactive buttons get the gray shader on both icon and border.
			button.GetComponent<UI2DSprite>().shader = !active ? ShadersCollection.inst.shaderGray : ShadersCollection.inst.shaderColored;
			border.shader = !active ? ShadersCollection.inst.shaderGray : ShadersCollection.inst.shaderColored;

			EventDelegate.Add(button.onClick, OnClick);

			this.ability.GetProgressCell(target).Bind((val) =>
			{
				// Border empties as progress grows, e.g. progress 0.25 gives fill 0.75.
				border.fillAmount = 1 - val;
			}).AddTo(this.tails);

			// Generators and chests get a fixed offset here; player targets are set every
			// FixedUpdate instead.
			if (target as Generator != null)
			{
				this.follow.relativePosition = Vector3.up * 80;
			}
			else if (target as Chest != null)
			{
				this.follow.relativePosition = Vector3.up * 50;
			}
		}

		public void UpdateState(bool success)
		{
			container.SetActiveSafe(success);
			// The caption shows only while the button is visible and the ability is busy on this
			// same target.
			text.SetActiveSafe(success && (ability.busy && ability.target == target));
		}

		void FixedUpdate()
		{
			var playerObject = target as PlayerObject;
			if (playerObject == null)
			{
				return;
			}

			if (playerObject.state.role == Role.Maniac)
			{
				// Maniac targets get a 100 offset and other players 150.
				follow.relativePosition = Vector3.up * 100;
			}
			else
			{
				follow.relativePosition = Vector3.up * 150;
			}
		}

		void OnDestroy()
		{
			EventDelegate.Remove(button.onClick, OnClick);
			tails.Dispose();
		}

		private void OnClick()
		{
			// A busy ability only plays the error sound; no input is sent.
			if (ability.busy)
			{
				AudioManager.Play(AudioList.MenuClickError);
				return;
			}
			AudioManager.Play(AudioList.MenuClick);

			var cc = Level.instance.characterController.gameObject.GetComponent<MoveController>();
			cc.Input(this.ability, this.target);
		}
	}
}
