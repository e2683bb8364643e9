/*
 * Callback type taking a Path and returning nothing.
 */
namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);
}
