using UnityEngine;

namespace Pathfinding.Util
{
	/// <summary>Represents a plane which movement uses</summary>
	public interface IMovementPlane
	{
		/// <summary>
		/// Project the point on to the movement plane.
		///
		/// See: <see cref="ToWorld"/>
		/// </summary>
		Vector2 ToPlane(Vector3 p);

		/// <summary>
		/// Project the point on to the movement plane.
		///
		/// The 'elevation' parameter will be set to the point along the set normal.
		/// </summary>
		Vector2 ToPlane(Vector3 p, out float elevation);

		/// <summary>
		/// Transforms a 2D point to world space.
		/// </summary>
		Vector3 ToWorld(Vector2 p, float elevation = 0);
	}
}
