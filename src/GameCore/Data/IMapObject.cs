/*
 * Contract for map objects: unique id, position (also per player), float state and distance.
 */
using GameCore.Data;

namespace GameCore.Data
{
	public interface IMapObject
  {
    string GetUniqueID();

    Point GetPosition();

    Point GetPosition(PlayerObject player);

    float GetState();

    float Distance(IMapObject target);
  }
}
