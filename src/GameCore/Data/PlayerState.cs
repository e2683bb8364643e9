/*
 * Seven numbered player states with explicit values, 0 Normal through 6 Escaped.
 */
using GameCore.Data;

namespace GameCore.Data
{
	public enum PlayerState
	{
		Normal = 0,
		Adrenaline = 1,
		Wounded = 2,
		Stunned = 3,
		Hanged = 4,
		Dead = 5,
    	Escaped = 6
	}
}
