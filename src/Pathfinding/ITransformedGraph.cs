using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Defines common features for graphs with support for matrix transformations.
	/// </summary>
	public interface ITransformedGraph
	{
		/// <summary>
		/// Exposes a GraphTransform and has no setter.
		/// </summary>
		GraphTransform transform { get; }
	}
}
