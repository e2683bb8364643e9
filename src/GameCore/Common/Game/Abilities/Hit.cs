/*
 * Melee hit on a survivor that leaves the carrier free to move: after the prepare delay, HitResult
 * rechecks range, then damages the target, passing a flag when the carrier has a chainsaw effect,
 * and reports success or failure through the carrier's special action stream.
 */
using System.Collections.Generic;
using GameCore.Common.Game.Effects;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.Server.Game.Actions;

namespace GameCore.Common.Game.Abilities
{
	public class Hit : BaseHit
	{
		public Hit(AbilityData data) : base(data)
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

		protected override void HitResult()
		{
			// The target may have moved away during the prepare wait, so range is checked again
			// and a miss is reported.
			if (carrier.Distance(target) > range) {
				carrier.specialActionStream.Send("CooldownFail");
				return;
			}

			var player = (PlayerObject) target;
			carrier.hitStream.Send(player);
			player.damageStream.Send("Blood");

			if (carrier.HasEffect<ChainsawEffect>()) {
				ActionManager.Input(player, ActionManager.PlayerAction.Damage, true);
			} else {
				ActionManager.Input(player, ActionManager.PlayerAction.Damage, false);
			}

			carrier.specialActionStream.Send("CooldownSuccess");
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var player = (PlayerObject) target;
			return (
				base.CheckTarget(player, checkDistance)
				&& player.CheckState(PlayerState.Normal, PlayerState.Adrenaline, PlayerState.Wounded)
			);
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.survivors.ConvertAll<IMapObject>(val => val);
		}
	}
}
