namespace Pathfinding
{
	/// <summary>Number of neighbours for a single node</summary>
	public enum NumNeighbours
	{
		/// <summary>4 neighbours per node</summary>
		Four = 0,

		/// <summary>8 neighbours per node</summary>
		Eight = 1,

		/// <summary>6 neighbours per node</summary>
		Six = 2,
	}

	/// <summary>What heuristic to use in the pathfinding</summary>
	public enum Heuristic
	{
		/// <summary>
		/// Manhattan distance.
		/// </summary>
		Manhattan,

		/// <summary>
		/// Manhattan distance, including diagonals.
		/// </summary>
		DiagonalManhattan,

		/// <summary>
		/// No heuristic.
		/// </summary>
		None = 3,

		/// <summary>
		/// Euclidean distance.
		/// </summary>
		Euclidean = 2,
	}

	/// <summary>
	/// Describes how heurstics are optimized.
	/// </summary>
	public enum HeuristicOptimizationMode
	{
		/// <summary>
		/// No optimization.
		/// </summary>
		None,

		/// <summary>
		/// Values follow declared order: None 0, Random 1, RandomSpreadOut 2, Custom 3.
		/// </summary>
		Random,

		RandomSpreadOut,

		Custom
	}

	/// <summary>How much path information is logged</summary>
	public enum PathLog
	{
		/// <summary>No logging</summary>
		None,

		/// <summary>Normal logging</summary>
		Normal,

		/// <summary>Highly detailed logging</summary>
		Heavy,

		/// <summary>Same as Normal, but will show in-game</summary>
		InGame,

		/// <summary>Only log error messages</summary>
		OnlyErrors,
	}

	/// <summary>Direction to use for raycasts</summary>
	public enum RayDirection
	{
		/// <summary>Only raycast in the up direction</summary>
		Up,

		/// <summary>Only raycast in the down direction</summary>
		Down,

		/// <summary>Raycast both up and down</summary>
		Both,
	}

	/// <summary>State in which a path currently is in</summary>
	public enum PathState
	{
		/// <summary>Path has been created but not yet calculated or even queued for calculation</summary>
		Created,

		/// <summary>Path is in path queue waiting to be calculated</summary>
		PathQueue,

		/// <summary>Path is being actively calculated now</summary>
		Processing,

		/// <summary>Path calculation is completed and waiting to be returned</summary>
		ReturnQueue,

		/// <summary>Path has been returned</summary>
		Returned
	}

	/// <summary>How much a path was completed</summary>
	public enum PathCompleteState
	{
		/// <summary>Has not been calculated yet</summary>
		NotCalculated,

		/// <summary>
		/// Could not calculate path.
		/// </summary>
		Error,

		/// <summary>Calculation is complete</summary>
		Complete,

		/// <summary>
		/// Calculation complete but no end point found.
		/// </summary>
		Partial
	}
}
