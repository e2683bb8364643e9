/*
 * Returns the character prefab data whose GameObject name equals a tag, searching only the array
 * for the given role. When nothing matches, the first entry of that array is returned, so each
 * array must hold at least one element.
 */
using GameCore.Data;
using GameCore.Tools;
using UnityEngine;

namespace GameCore.Prefabs
{
    public class Characters : MonoBehaviour
    {
        public CharacterData[] survivors;
        public CharacterData[] maniacs;

        public CharacterData GetCharacter(Role role, string characterTag)
        {
            // The default is read before the search, so an empty array throws even when no search
            // would match.
            CharacterData result = role == Role.Survivor ? survivors[0] : maniacs[0];
            if (role == Role.Survivor)
            {
                for (int i = 0; i < survivors.Length; i++)
                {
                    if (survivors[i].gameObject.name == characterTag)
                    {
                        result = survivors[i];
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < maniacs.Length; i++)
                {
                    if (maniacs[i].gameObject.name == characterTag)
                    {
                        result = maniacs[i];
                        break;
                    }
                }
            }
            return result;
        }
    }
}
