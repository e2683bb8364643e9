namespace Pathfinding {
}
