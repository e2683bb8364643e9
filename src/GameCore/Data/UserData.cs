/*
 * Copies a session player's role, name and character into a plain record; any player who is not
 * the current one is flagged as AI.
 */
using GameCore.Server;

namespace GameCore.Data
{
    public class UserData
    {
        public Role role;
        public string username;
        public bool ai;
        public int characterId;

        public UserData()
        {
        }

        public UserData(GameSessionData.PlayerData pl)
        {
            role = pl.isManiak ? Role.Maniac : Role.Survivor;
            username = pl.playerName;
            ai = !pl.isCurrentPlayer;
            characterId = pl.characterId;
        }
    }
}
