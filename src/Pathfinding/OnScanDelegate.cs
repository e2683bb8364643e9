/*
 * Callback type taking the AstarPath script instance.
 */
namespace Pathfinding
{
	public delegate void OnScanDelegate(AstarPath script);
}
