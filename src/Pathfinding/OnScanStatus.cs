/*
 * Callback type taking a Progress value and returning nothing.
 */
namespace Pathfinding
{
	public delegate void OnScanStatus(Progress progress);
}
