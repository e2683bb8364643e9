// Stand-in for the A* Pathfinding Project: graph nodes (GraphNode, GridNode).
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// A node of a graph; nodes start walkable.
	/// </summary>
	public abstract class GraphNode
	{
		public bool Walkable { get; set; } = true;
	}

	/// <summary>
	/// One cell of a GridGraph, with its centre.
	/// </summary>
	public class GridNode : GraphNode
	{
		public readonly int x;
		public readonly int z;
		public Vector3 position;

		public GridNode(int x, int z, Vector3 position)
		{
			this.x = x;
			this.z = z;
			this.position = position;
		}
	}
}
