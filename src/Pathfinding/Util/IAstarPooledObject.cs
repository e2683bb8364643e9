namespace Pathfinding.Util
{
	/// <summary>
	/// Interface for objects which should react to being pooled.
	/// </summary>
	public interface IAstarPooledObject
	{
		/// <summary>
		/// Called when the object is put into the pool.
		/// This may be used to clean the object's data
		/// </summary>
		void OnEnterPool();
	}
}
