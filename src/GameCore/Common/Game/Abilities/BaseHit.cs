/*
 * Runs a hit in two overlapping parts: Prepare starts as its own coroutine on ActionManager, while
 * ProcessInner waits the prepare time, then calls Recover and the overridable HitResult.
 */
using System.Collections;
using GameCore.Server.Game;
using UnityEngine;

namespace GameCore.Common.Game.Abilities
{
	public class BaseHit : BaseAbility
	{
		public float damage;

		public BaseHit(AbilityData data) : base(data)
		{
		}

		protected override IEnumerator ProcessInner()
		{
			ActionManager.Instance.StartCoroutine(Prepare());
			yield return new WaitForSeconds(prepare);
			Recover();
			HitResult();
		}

		protected virtual IEnumerator Prepare()
		{
			carrier.attackStream.Send(target);
			yield break;
		}

		protected virtual void HitResult()
		{
		}
	}
}
