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
		public Vector3 position;

		public GridNode(Vector3 position)
		{
			this.position = position;
		}
	}
}
