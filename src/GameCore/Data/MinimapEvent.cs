/*
 * Five numbered minimap event kinds, 0 to 4, from Heal to Trap.
 */
using GameCore.Data;

namespace GameCore.Data
{
	public enum MinimapEvent
	{
		Heal = 0,
		Repair = 1,
		ScreamFear = 2,
		ScreamPain = 3,
		Trap = 4
	}
}
