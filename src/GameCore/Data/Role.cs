/*
 * The two sides of a match: Survivor first, then Maniac.
 */
using GameCore.Data;

namespace GameCore.Data
    {
        public enum Role
        {
            Survivor,
            Maniac
        }
    }
