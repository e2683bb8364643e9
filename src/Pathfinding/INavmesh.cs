using System;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Defines common features for navmesh/recast graphs.
	/// </summary>
	public interface INavmesh
	{
		/// <summary>Calls the delegate for each node</summary>
		void GetNodes(Action<GraphNode> del);
	}
}
