namespace Pathfinding.RVO
{
	/// <summary>Plane in which movement happens</summary>
	public enum MovementPlane
	{
		/// <summary>
		/// Movement in the XZ plane.
		/// </summary>
		XZ,

		/// <summary>
		/// Movement in the XY plane.
		/// </summary>
		XY,
	}
}
