// Stand-in for the A* Pathfinding Project: GraphHitInfo, Progress and GraphTransform, named by the interfaces in src/Pathfinding.
using UnityEngine;

namespace Pathfinding
{
	/// <summary>Result of a graph linecast; no graph here casts lines.</summary>
	public struct GraphHitInfo
	{
	}

	/// <summary>Progress of a graph scan; no graph here is scanned.</summary>
	public struct Progress
	{
	}
}

namespace Pathfinding.Util
{
	/// <summary>
	/// The identity transform: graph space is world space, the movement plane is XZ.
	/// </summary>
	public class GraphTransform : IMovementPlane, ITransform
	{
		public Vector3 Transform(Vector3 position)
		{
			return position;
		}

		public Vector3 InverseTransform(Vector3 position)
		{
			return position;
		}

		public Vector2 ToPlane(Vector3 p)
		{
			return new Vector2(p.x, p.z);
		}

		public Vector2 ToPlane(Vector3 p, out float elevation)
		{
			elevation = p.y;
			return new Vector2(p.x, p.z);
		}

		public Vector3 ToWorld(Vector2 p, float elevation = 0)
		{
			return new Vector3(p.x, elevation, p.y);
		}
	}
}
