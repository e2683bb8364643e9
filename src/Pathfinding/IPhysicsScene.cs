namespace Pathfinding
{
}
