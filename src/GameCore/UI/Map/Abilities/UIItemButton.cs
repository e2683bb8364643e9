/*
 * Item slot button whose taps, holds and drags become item actions. Awake wires the press,
 * release, drag-end and click events once. Init binds the slot cell so every change calls Fill. A
 * tap sends UseItem. Holding longer than longClickDuration scales the button to 1.2, and ending a
 * drag after such a hold sends DropItem.
 */
using UnityEngine;

using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.UI.Prefab;
using GameCore.Common;

namespace GameCore.UI.Map.Abilities
{
	public partial class UIItemButton : MonoBehaviour
	{
		public Cell<BaseItem> slot;
		public BaseItem item;

		public UI2DSprite backFrame;
		public UI2DSprite back;
		public UI2DSprite icon;
		public UI2DSprite selection;
		public UIButton button;
		public UILabel amount;

		public UIItemResourceBar progressBar;

		public UIEventTrigger pressEvent;
		bool pressed;
		/// <summary>
		/// Seconds a press must last to count as a hold; 0 or less turns off the hold scaling in
		/// FixedUpdate.
		/// </summary>
		float longClickDuration = 0.2f;
		float lastPress = -1;

		private ConnectionCollector tails;

		bool isAwaked;

		void Awake()
		{
			if (isAwaked)
			{
				return;
			}
			isAwaked = true;

			EventDelegate.Add(pressEvent.onPress, OnPress);
			EventDelegate.Add(pressEvent.onRelease, OnRelease);
			EventDelegate.Add(pressEvent.onDragEnd, OnDragEnd);
			EventDelegate.Add(button.onClick, OnClick);
			this.tails = new ConnectionCollector();
		}

		public void Init(Cell<BaseItem> slot)
		{
			Awake();
			this.slot = slot;
			slot.Bind(val =>
			{
				Fill();
			});
		}

		private void Clear()
		{
			if (this.tails != null)
			{
				this.tails.Dispose();
			}
		}

		private void OnClick()
		{
			ActionManager.Input(Level.instance.characterController.playerObject, ActionManager.PlayerAction.UseItem, item);
		}

		private void OnPress()
		{
			// Real time is used, so the hold timing ignores Time.timeScale.
			lastPress = Time.realtimeSinceStartup;
			pressed = true;
		}

		private void OnRelease()
		{
			pressed = false;
		}

		void FixedUpdate()
		{
			if (longClickDuration > 0)
			{
				if (pressed && (Time.realtimeSinceStartup - lastPress) > longClickDuration)
				{
					transform.localScale = Vector3.one * 1.2f;
				}
				else
				{
					transform.localScale = Vector3.one;
				}
			}
		}

		private void OnDragEnd()
		{
			// Drops only after a hold, e.g. press at 10.0 and drag end at 10.3 gives 0.3 > 0.2.
			if (pressed && (Time.realtimeSinceStartup - lastPress) > longClickDuration)
			{
				ActionManager.Input(Level.instance.characterController.playerObject, ActionManager.PlayerAction.DropItem, item);
				// Clears pressed, so FixedUpdate shrinks the button back to scale 1.
				OnRelease();
			}
		}

		private void OnTimer(float val)
		{
			if (this.button != null)
			{
				// Inverted fill, e.g. val 0.4 leaves 0.6 of the button drawn.
				this.button.GetComponent<UI2DSprite>().fillAmount = 1 - val;
			}
		}

		private void OnItemTimer(float val)
		{
			if (progressBar != null)
			{
				progressBar.SetProgress(val);
			}
		}
	}
}
