/*
 * Defines a non-interactable ability whose candidate targets are all survivors. A target passes
 * only when the base check passes and the survivor is Stunned. Processing calls Recover and sends
 * the "Evil Lift" special action for the animation side to play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameCore.Common.Game.Effects;
using GameCore.Common.Game.Items;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameCore.Common.Game.Abilities
{
	public class Teleport : BaseAbility
	{
		public Teleport(AbilityData data) : base(data)
		{
		}

		public override bool interactable
		{
			get { return false; }
		}

		protected override IEnumerator ProcessInner()
		{
			Recover();
			carrier.specialActionStream.Send("Evil Lift");
			yield break;
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance = true)
		{
			// The base check runs first, so a target it rejects never reaches the Stunned test.
			return base.CheckTarget(target, checkDistance) && ((PlayerObject)target).CheckState(PlayerState.Stunned);
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.survivors.ConvertAll(val => (IMapObject)val);
		}
	}
}
