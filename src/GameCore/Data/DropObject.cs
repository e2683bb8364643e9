/*
 * A map object for a dropped item. Its position is the base point plus the move offset, it is the
 * same for every player, and GetState reports 1 once collected and 0 before.
 */
using GameCore.Common.Game.Items;

namespace GameCore.Data {
	public class DropObject : IMapObject {

		public Point position;
		public Point move;
		public BaseItem item;
		public float appear;
		public bool collected;

		string uniqueID;

		public string GetUniqueID()
		{
			// Built lazily from the hash code and cached, so the same object always returns the
			// same ID.
			if (uniqueID == null)
				uniqueID = GetHashCode().ToString();
			return uniqueID;
		}

		public Point GetPosition()
		{
			return position + move;
		}

		public Point GetPosition(PlayerObject player)
		{
			return GetPosition();
		}

		public float GetState()
		{
			return collected ? 1 : 0;
		}

		public float Distance(IMapObject target)
		{
			return GetPosition().Distance(target.GetPosition());
		}


	}
}
