/*
 * Throws the held grenade at a maniac: Prepare plays the throw, launches the grenade model at
 * speed 12, waits for its flight, then creates a flash at the target, while HitResult applies the
 * grenade after the base prepare wait.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools.Physic;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class ThrowGrenade : BaseHit
	{
		public Grenade grenade;

		public ThrowGrenade(AbilityData data) : base(data)
		{
		}

		public override bool interactable
		{
			get { return false; }
		}

		public override bool active
		{
			get { return !(carrier.GetItem<Grenade>() == null); }
		}

		public override bool allowMovement
		{
			get { return true; }
		}

		protected override IEnumerator Prepare()
		{
			carrier.specialActionStream.Send("Throw");
			yield return new WaitForSeconds(0.25f);

			FlyingObject.Create(grenade.item.name, carrier, target, 12);

			// Flight time matches the launch speed, so a target 6 units away takes 0.5 s.
			var time = target.Distance(carrier) / 12;
			yield return new WaitForSeconds(time);

			Flashlight.Create(target.GetPosition());
		}

		protected override void HitResult()
		{
			grenade.Apply();
			grenade = null;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.maniacs.ConvertAll<IMapObject>(val => val);
		}
	}
}
