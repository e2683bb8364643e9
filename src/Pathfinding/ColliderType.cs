namespace Pathfinding
{
	/// <summary>
	/// Type of collider to use for grid graphs.
	/// </summary>
	public enum ColliderType
	{
		/// <summary>
		/// Spherical collider.
		/// </summary>
		Sphere,

		/// <summary>
		/// Capsule shaped collider.
		/// </summary>
		Capsule,

		/// <summary>
		/// Uses a ray to check for collisions.
		/// </summary>
		Ray
	}
}
