/*
 * Picks up a drop in one step, without blocking movement or offering an interaction: if the
 * carrier has a free slot, the drop is marked collected and the collect action is issued, which
 * makes CheckDone true at once.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using UnityEngine;
using GameCore.Server.Game;

namespace GameCore.Common.Game.Abilities
{
	public class Collect : BaseAbility
	{
		public Collect(AbilityData data) : base(data)
		{
		}

		public override bool interactable
		{
			get { return false; }
		}

		public override bool allowMovement
		{
			get { return true; }
		}

		protected override IEnumerator ProcessInner()
		{
			if (CheckCarrier()) {
				var drop = (DropObject) target;
				// Marked first so the drop fails CheckTarget for any other collector.
				drop.collected = true;
				ActionManager.Do(carrier, ActionManager.PlayerAction.CollectDrop, drop);
			}

			yield break;
		}

		public override bool CheckCarrier(bool forUse = false)
		{
			return base.CheckCarrier(forUse) && carrier.HasEmptySlot();
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var drop = (DropObject) target;
			// A drop whose appear value is still above zero cannot be taken yet.
			return base.CheckTarget(drop, checkDistance) && !drop.collected && drop.appear <= 0;
		}

		public override bool CheckDone(IMapObject target)
		{
			var drop = (DropObject) target;
			return base.CheckDone(target) && drop.collected;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.drops.ConvertAll<IMapObject>(val => val);
		}
	}
}
