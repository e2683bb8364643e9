using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Interface for path modifiers.
	/// </summary>
	public interface IPathModifier
	{
		/// <summary>
		/// Value used for sorting path modifiers.
		/// </summary>
		int Order { get; }

		/// <summary>Called before the path is calculated</summary>
		void PreProcess(Path p);

		/// <summary>
		/// Called after the path has been calculated.
		/// The path can be read and modified using this function
		/// </summary>
		void Apply(Path p);
	}
}
