/*
 * Callback type taking a NavGraph and returning nothing.
 */
namespace Pathfinding
{
	public delegate void OnGraphDelegate(NavGraph graph);
}
