/*
 * Static holder shared by the whole process for id, rights, token, fb_id, name and inFight. The
 * name property only reads and writes name_static.
 */
namespace GameCore.Data
{
	using UnityEngine;

	public class Player
    {
        public static long id;
        public static long rights;
        public static string token = string.Empty;
        public static string fb_id;
        public static string name_static = string.Empty;
        public static bool inFight;

        public static string name
        {
            get { return name_static; }
            set { name_static = value; }
        }
	}
}
