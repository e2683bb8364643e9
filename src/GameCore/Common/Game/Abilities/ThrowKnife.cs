/*
 * Throws a knife at a survivor for carriers with the FavoriteCleaver skill: Prepare plays the
 * throw and launches the knife after half a second, and HitResult, after the base prepare wait,
 * may slow the target.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Common.Game.Effects;
using GameCore.Common.Game.Skills;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools.Physic;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class ThrowKnife : BaseHit
	{
		/// <summary>
		/// Probability that a hit takes effect, compared against a random value in [0, 1).
		/// </summary>
		public float chance;
		public float duration;
		public float speed;

		public ThrowKnife(AbilityData data) : base(data)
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
			get { return !(carrier.GetSkill<FavoriteCleaver>() == null); }
		}

		public override bool allowMovement
		{
			get { return true; }
		}

		protected override IEnumerator Prepare()
		{
			carrier.specialActionStream.Send("Throw");
			yield return new WaitForSeconds(0.5f);

			FlyingObject.Create("Knife", carrier, target, 18);
		}

		protected override void HitResult()
		{
			// A chance of 0.3 lets about 30% of throws through; a roll above it ends the hit with
			// no effect.
			if (GameLogic.levelData.random.NextDouble() > chance) {
				return;
			}

			var player = (PlayerObject) target;
			// The speed change applies in normal, adrenaline and wounded states and lasts for
			// duration.
			var effect = new SpeedModifyEffect(speed, "normal", "adrenaline", "wounded");
			EffectProcessor.ApplyEffect(player, effect, duration);

			carrier.hitStream.Send(player);
			player.damageStream.Send("Poison");
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var player = (PlayerObject) target;
			return base.CheckTarget(player, checkDistance)
				   && player.CheckState(PlayerState.Normal, PlayerState.Adrenaline, PlayerState.Wounded);
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.survivors.ConvertAll<IMapObject>(val => val);
		}
	}
}
