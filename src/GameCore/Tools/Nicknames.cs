/*
 * Hands out random bot nicknames from two public static pools, one for survivors and one for
 * maniacs. Each name drawn is removed from its pool, so within a run no two draws from the same
 * pool return the same name.
 */
using System.Collections.Generic;
using GameCore.Data;

namespace GameCore.Tools
{
    public class Nicknames
    {
        /// <summary>
        /// Случайные ники выжившых.
        /// </summary>
        public static List<string> names = new List<string>
        {
            "Arrow Assasin", "Avenger", "Blaze",
            "Bodhi", "Captain", "Cyborg",
            "Dark", "Death", "Demon",
            "Doom", "Doctor", "Enigma",
            "Fallen", "Fate", "Flame",
            "Frozen", "Ghost", "Great",
            "Infinite", "Killer", "Knight",
            "Mist", "Neo", "Nightmare",
            "Ninja", "Outlaw", "Seeker",
            "Shadow", "Silver", "Sinister",
            "Slayer", "Sniper"
        };

        /// <summary>
        /// Случайные ники маниаков.
        /// </summary>
        public static List<string> namesManiaks = new List<string>
        {
            "The Beast", "The Crippler", "Babyface", "Bad Boy",
            "Sugar", "KO", "The Technician", "Kombo King",
            "The Assassin", "Black Widow", "Crazy Legs", "Pitbull",
            "Bulldog", "The Warrior", "The Warhammer", "The Hammer",
            "Gangsta", "The Iceman", "Mr. Freeze", "The Monster",
            "Man of Stone", "Godzilla", "King Kong", "Red Hot",
            "Thunder", "Meltdown", "The Nightmare"
        };

        /// <summary>
        /// Получение случайных ников выжившых и маниаков.
        /// </summary>
        /// <param name="role">Роль.</param>
        public static string GetRandomName(Role role)
        {
            switch (role)
            {
                case Role.Survivor:
                    {
                        // Extensions.Random returns default on an empty list, so once the 32
                        // starting survivor names are used up this returns null, and the Remove
                        // that follows finds nothing.
                        string name = names.Random();
                        names.Remove(name);
                        return name;
                    }

                case Role.Maniac:
                    {
                        // The maniac pool starts with 27 names and, once emptied, yields null in
                        // the same way.
                        string name = namesManiaks.Random();
                        namesManiaks.Remove(name);
                        return name;
                    }

                default:
                    // Any other role gets an empty string and leaves both pools untouched.
                    return string.Empty;
            }
        }
    }
}
