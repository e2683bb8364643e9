/*
 * Runs the Chainsaw special ability, which needs no target and is active only while the carrier
 * holds the Madness skill. Processing calls Recover, sends the StartChainsaw special action, waits
 * prepare seconds, and then applies a speed change and a ChainsawEffect.
 */
using System.Collections;
using GameCore.Common.Game.Effects;
using GameCore.Common.Game.Skills;
using GameCore.Data;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class Chainsaw : BaseAbility
	{
		public float speed;

		public Chainsaw(AbilityData data) : base(data)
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
				return carrier.GetSkill<Madness>() != null;
			}
		}

		public override bool allowMovement
		{
			get { return true; }
		}

		protected override IEnumerator ProcessInner()
		{
			Recover();

			carrier.specialActionStream.Send("StartChainsaw");
			// The effects start only after this wait, so the windup animation plays before the
			// speed change.
			yield return new WaitForSeconds(prepare);
			// Both effects get the same duration, so the speed change and the chainsaw state run
			// together.
			EffectProcessor.ApplyEffect(carrier, new SpeedModifyEffect(speed, "normal"), duration);
			EffectProcessor.ApplyEffect(carrier, new ChainsawEffect(), duration);
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance = true)
		{
			return true;
		}
	}
}
