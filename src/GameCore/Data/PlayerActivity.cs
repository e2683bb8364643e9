/*
 * Five numbered player activities, 0 Idle through 4 Open.
 */
using GameCore.Data;

namespace GameCore.Data
{
	public enum PlayerActivity
	{
		Idle = 0,
		Free = 1,
		Heal = 2,
		Repair = 3,
		Open = 4
	}
}
