using UnityEngine;

using GameCore.Common.Game.Items;
using ResourceCollection;

namespace GameCore.UI.Map.Abilities
{
	public partial class UIItemButton
	{
		/// <summary>
		/// Shows the slot's item: icon and level colour, the cooldown fill on the button, the count
		/// of a consumable item or the resource bar of any other. An empty slot hides the button and
		/// keeps a faint frame.
		/// </summary>
		private void Fill()
		{
			// Drops bindings to the previous item before binding the new one.
			Clear();

			item = slot.value;
			bool hasItem = item != null;
			// Consumables report a count as their resource; the others a fraction of the full amount.
			bool counted = item is ConsumableItem;

			button.SetActiveSafe(hasItem);
			amount.SetActiveSafe(hasItem && counted);
			progressBar.SetActiveSafe(hasItem && !counted);
			selection.SetActiveSafe(false);
			backFrame.alpha = hasItem ? 1 : 0.35f;

			if (!hasItem)
			{
				return;
			}

			icon.sprite2D = CharactersCollection.GetItem_Icon(item.item.id);
			button.normalSprite2D = icon.sprite2D;
			back.color = CharactersCollection.GetItem_Color(item.item.id);

			// Items that use an ability take its cooldown, which is absent while no ability is set.
			ICell<float> cooldown = item.GetCooldown;
			if (cooldown != null)
			{
				// No cooldown (0/0) or a passed one (negative) shows a full, ready button.
				cooldown.Bind(val => OnTimer(val > 0f ? Mathf.Min(val, 1f) : 0f)).AddTo(this.tails);
			}

			if (counted)
			{
				item.amount.Bind(val => amount.text = Mathf.CeilToInt(val).ToString()).AddTo(this.tails);
			}
			else
			{
				item.resource.Bind(OnItemTimer).AddTo(this.tails);
			}

			// A switched-on item (e.g. one toggled by a second press) stays selected while in use.
			item.active.Bind(val => selection.SetActiveSafe(val)).AddTo(this.tails);
		}
	}
}
