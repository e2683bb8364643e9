using UnityEngine;

namespace Pathfinding.Util
{
	/// <summary>Represents a transformation</summary>
	public interface ITransform
	{
		/// <summary>
		/// Transforms a 3D point.
		/// </summary>
		Vector3 Transform(Vector3 position);

		/// <summary>
		/// Transforms a 3D point using the inverse of the transform.
		/// </summary>
		Vector3 InverseTransform(Vector3 position);
	}
}
