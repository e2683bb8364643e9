/*
 * Eight numbered spawn point kinds, 0 to 7, covering players and map objects.
 */
using GameCore.Data;

namespace GameCore.Data
{
	public enum SpawnType
	{
		Survivor = 0,
		Maniac = 1,
		Generator = 2,
		Door = 3,
		Chest = 4,
		Gallows = 5,
		Gate = 6,
		Exit = 7
	}
}
