/*
 * Lets a carrier hit doors: each hit lowers the door's hp by damage and announces the hit on the
 * door, until hp reaches zero.
 */
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;

namespace GameCore.Common.Game.Abilities
{
	public class BreakDoor : BaseHit
	{
		public BreakDoor(AbilityData data) : base(data)
		{
		}

		public override ICell<float> GetProgressCell(IMapObject target)
		{
			// Progress rises as hp falls, so hp 0.25 reads as progress 0.75.
			return ((Door) target).hp.Select(val => 1 - val);
		}

		protected override void HitResult()
		{
			var door = (Door) target;
			door.hp.value -= damage;
			door.hitStream.Send(carrier);
		}

		public override bool CheckTarget(IMapObject target, bool checkDistance)
		{
			var door = (Door) target;
			// A door whose hp is already at or below zero is no longer a valid target.
			return base.CheckTarget(door, checkDistance) && door.hp.value > 0;
		}

		public override bool CheckDone(IMapObject target)
		{
			var door = (Door) target;
			return base.CheckDone(target) && door.hp.value <= 0;
		}

		protected override List<IMapObject> GetTargets()
		{
			return GameLogic.doors.ConvertAll<IMapObject>(val => val);
		}
	}
}
