/*
 * Reactive per-player state: state and activity cells, position, rotation, recovery and fear
 * values, plus the character and username. The is* properties call Select on state each time they
 * are read to get a boolean cell. isAlife reads the current value only once.
 */
namespace GameCore.Data
{
	using System;

	public class PlayerData
	{
        public Cell<PlayerState> state = new Cell<PlayerState>(PlayerState.Normal);
        public Cell<PlayerActivity> activity = new Cell<PlayerActivity>(PlayerActivity.Idle);

        public Cell<Point> position = new Cell<Point>();
        public FloatCell rotation = new FloatCell();

        public const int shortNameMinLength = 3;
        public const int shortNameMaxLength = 10;

        /// <summary>
        /// Names shorter than 10 characters are returned whole. Longer names are cut at the first
        /// space found from index 3 onward, then capped at 10 characters. For example, "abcdefg
        /// hijkl" gives "abcdefg". "ab cdefghijkl" has its only space before index 3, so it is just
        /// cut to "ab cdefghi".
        /// </summary>
        public string shortUsername { 
            get {
                if (username.Length < shortNameMaxLength)
                {
                    return username;
                }
                 
                var shortName = username;
                var spaceIndex = username.IndexOf(' ', shortNameMinLength);
                if (spaceIndex > 0 && spaceIndex < username.Length)
                {
                    shortName = username.Substring(0, spaceIndex);
                } 
                if (shortName.Length > shortNameMaxLength)
                {
                    shortName = shortName.Substring(0, shortNameMaxLength);
                }
                return shortName;
            }
        }

        public StoragePlayerData_Character character;
		public string username;
		public bool ai;

        public Role role { 
            get {
                // Looked up in CharactersStorage by character.id, so character must be set before
                // role is read.
                return CharactersStorage.Characters[character.id].role;
            }
        }

        public FloatCell recovery = new FloatCell();
        public FloatCell fear = new FloatCell();
        public FloatCell fearDelta = new FloatCell();
        public ICell<bool> isWounded {
            get {
                 return state.Select(val => val == PlayerState.Wounded);
            }
        }
        public ICell<bool> isDead {
            get {
                return state.Select(val => val == PlayerState.Dead);
            }
        }
        public ICell<bool> isEscaped {
            get {
                return state.Select(val => val == PlayerState.Escaped);
            }
        }
        public ICell<bool> isStunned
        {
            get
            {
                // Hanged and Dead count as stunned here too.
                return state.Select(val => val == PlayerState.Stunned || val == PlayerState.Hanged || val == PlayerState.Dead);
            }
        }

        /// <summary>
        /// The exact negation of isStunned, read from the current value instead of a cell.
        /// </summary>
        public bool isAlife { 
            get { 
                return state.value != PlayerState.Stunned 
                    && state.value != PlayerState.Hanged
                    && state.value != PlayerState.Dead;
            } 
        }
	}
}
