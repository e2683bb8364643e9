/*
 * Linecast overloads for graphs: each tests the segment from start to end, optionally taking a
 * hint node and returning hit details plus a list filled with traced nodes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pathfinding {
	/// <summary>
	/// Interface for graphs that can perform raycasts.
	/// </summary>
	public interface IRaycastableGraph {
		bool Linecast (Vector3 start, Vector3 end);

		bool Linecast (Vector3 start, Vector3 end, GraphNode hint);

		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}
}
