namespace Pathfinding
{
	/// <summary>
	/// Context for executing work items.
	/// An instance of this interface is passed to the work item delegates
	/// </summary>
	public interface IWorkItemContext
	{
		/// <summary>Flood fill graphs when work items have completed</summary>
		void QueueFloodFill();

		/// <summary>Flood fill graphs if it is needed</summary>
		void EnsureValidFloodFill();
	}
}
