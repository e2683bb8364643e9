// Stand-in for the A* Pathfinding Project: Seeker, the component that asks for a character's paths.
using UnityEngine;

namespace Pathfinding
{
	public class Seeker : MonoBehaviour
	{
		/// <summary>
		/// Computes the path; its own callback, then the given one, are called before this returns.
		/// </summary>
		public Path StartPath(Path p, OnPathDelegate callback = null)
		{
			AstarPath.StartPath(p);
			if (callback != null)
				callback(p);
			return p;
		}
	}
}
