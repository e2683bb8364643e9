/*
 * Lets the carrier view the map when it has the BestialFlair skill or carries a Map item. Each use
 * applies a MapEffect with mapDistance for duration. It then listens to the carrier's moved cell
 * so the effect is removed as soon as the carrier moves. Cancelling removes the effect directly.
 */
using System.Collections;
using GameCore.Common.Game.Effects;
using GameCore.Common.Game.Skills;
using GameCore.Data;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class ShowMap : BaseAbility
	{
		public float mapDistance;
		private ConnectionCollector moveTails = new ConnectionCollector();

		public ShowMap(AbilityData data) : base(data)
		{
		}

		public override bool interactable
		{
			get { return false; }
		}

		public override bool special
		{
			get { return true; }
		}

		public override bool active
		{
			get
			{
				// Either source is enough: the skill or the item.
				var hasBeastSkill = carrier.GetSkill<BestialFlair>() != null;
				var hasMap = carrier.GetItem<Items.Map>() != null;
				return hasBeastSkill || hasMap;
			}
		}

		protected override IEnumerator ProcessInner()
		{
			EffectProcessor.ApplyEffect(carrier, new MapEffect(mapDistance), duration);
			// Each use replaces the last use's listener.
			moveTails.Dispose();
			// ListenUpdates fires on changes, so the effect stays while the carrier stands still
			// and is removed on the first move.
			carrier.moved.ListenUpdates(val =>
			                                {
				                                if (val)
				                                {
					                                EffectProcessor.RemoveEffect<MapEffect>(carrier);
				                                }
			                                }).AddTo(moveTails);
			yield break;
		}

		protected override void CancelInner()
		{
			EffectProcessor.RemoveEffect<MapEffect>(carrier);
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance = true)
		{
			return true;
		}

		public override bool CheckDone(IMapObject target)
		{
			return true;
		}
	}
}
