namespace Pathfinding
{
	/// <summary>How is the color of the graph decided</summary>
	public enum GraphDebugMode
	{
		/// <summary>
		/// Color of area.
		/// </summary>
		Areas,

		/// <summary>Color based on node's G score</summary>
		G,

		/// <summary>Color based on node's H score</summary>
		H,

		/// <summary>Color based on node's F = G+H score</summary>
		F,

		/// <summary>Color based on node's penalty</summary>
		Penalty,

		/// <summary>Color based on node's connections</summary>
		Connections,

		/// <summary>Color based on node's Tag</summary>
		Tags,
	}
}
