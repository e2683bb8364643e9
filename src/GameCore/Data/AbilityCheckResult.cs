/*
 * Pooled record that pairs an ability and a target with the boolean outcome of checking them.
 */
using GameCore.Common.Game.Abilities;

namespace GameCore.Data {
	public class AbilityCheckResult : PoolObject<AbilityCheckResult> {
		public BaseAbility ability;
		public IMapObject target;
		public bool result;
	}
}
