using Pathfinding.Util;

namespace Pathfinding
{
	/// <summary>Determines how a graph update is threaded</summary>
	public enum GraphUpdateThreading
	{
		/// <summary>
		/// Cannot be done in another thread.
		/// </summary>
		UnityThread = 0,

		/// <summary>
		/// Can be done in a separate thread.
		/// </summary>
		SeparateThread = 1,

		/// <summary>
		/// Split update into init stage and update stage. The Init stage is done in the Unity thread.
		/// </summary>
		UnityInit = 2,

		/// <summary>
		/// A post step is run in the Unity thread.
		/// </summary>
		UnityPost = 4,

		/// <summary>
		/// Combination of SeparateThread and UnityInit.
		/// </summary>
		SeparateAndUnityInit = 3,
	}
}
