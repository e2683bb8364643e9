using UnityEngine;
using Pathfinding.Util;

namespace Pathfinding
{
    /// <summary>
    /// Controls which nodes a path may traverse and at what cost.
    /// </summary>
    public interface ITraversalProvider
    {
        /// <summary>
        /// Returns the cost for traversing a node.
        /// </summary>
        /// <param name="path">Current path requesting traversability data.</param>
        /// <param name="node">Node to be traversed.</param>
        uint GetTraversalCost (Path path, GraphNode node);

        /// <summary>
        /// Returns whether the node can be traversed.
        /// </summary>
        /// <param name="path">Current path requesting traversability data.</param>
        /// <param name="node">Node to be traversed.</param>
        bool CanTraverse (Path path, GraphNode node);
	}
}
