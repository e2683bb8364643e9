using System.Collections.Generic;
using System.Linq;
using GameCore.Common;
using GameCore.Data;
using GameCore.Server.Game;
using static GameCore.Common.ActionManager;
using GameCore.UI.Lobby;
using GameCore.Tools;

namespace GameCore.Server.Lobby
{
    /// <summary>
    /// Логика лобби
    /// </summary>
    public class LobbyLogic
    {        
        /// <summary>
        /// Действие.
        /// </summary>
        /// <param name="action">Действие enum.</param>
        /// <param name="parameters">Параметры действия.</param>
        public static void Input(LobbyAction action, params object[] parameters)
        {
            switch (action)
            {
                case LobbyAction.Join:
                    {
                        AddUser((UserData)parameters[0]);
                    }
                    break;

                case LobbyAction.Leave:
                    {
                        RemoveUser((UserData)parameters[0]);
                    }
                    break;

                case LobbyAction.Start:
                    {
                        Start();
                    }
                    break;
            }
        }

        /// <summary>
        /// Добавить игрока в комнату.
        /// </summary>
        /// <param name="user">Данные игрока.</param>
        private static void AddUser(UserData user)
        {
            // Every add broadcasts, so each bot added at start also sends one lobby update.
            users.Add(user);
            Broadcast();
        }

        /// <summary>
        /// Убрать игрока из комнаты.
        /// </summary>
        /// <param name="user">Данные игрока.</param>
        private static void RemoveUser(UserData user)
        {
            // A user not in the list changes nothing, but the update is still broadcast.
            users.Remove(user);
            Broadcast();
        }

        /// <summary>
        /// Старт игры.
        /// </summary>
        private static void Start()
        {
            // Humans are spawned before bots are added, then bots join the list that goes to the
            // game.
            UILobby.SpawnPlayers();
            AddBots();
            GameLogic.Start(users);            
            // Emptied after the game starts, so the next round begins with an empty lobby.
            users.Clear();
        }

        /// <summary>
        /// Разослать обновление состояния лобби.
        /// </summary>
        private static void Broadcast()
        {
            LobbyOutput(LobbyAction.Update, users, survivors, maniacs);
        }

        #region Ботание
        /// <summary>
        /// Добавить ботов.
        /// </summary>
        private static void AddBots()
        {
            // Example: one human survivor gives 4 - 1 = 3 survivor bots. If humans exceed the
            // slots, count is negative and no bots are added.
            int count = survivors - users.Where(user => user.role == Role.Survivor).ToList().Count;
            for (; count > 0; count--)
                AddBot(Role.Survivor);

            count = maniacs - users.Where(user => user.role == Role.Maniac).ToList().Count;
            for (; count > 0; count--)
                AddBot(Role.Maniac);
        }

        /// <summary>
        /// Добавить бота со случайным выбором данных бота относительно роли.
        /// </summary>
        /// <param name="role">Роль бота.</param>
        private static void AddBot(Role role)
        {
            UserData user = new UserData();
            // Each call takes a name out of the shared pool, so bots in one round get different
            // names.
            user.username = Tools.Nicknames.GetRandomName(role);
            user.role = role;
            user.characterId = CharactersStorage.GetRandomCharacter(role == Role.Survivor);
            user.ai = true;
            AddUser(user);
        }
        #endregion

        /// <summary>
        /// Подключившиеся ожидающие игроки.
        /// </summary>
        private static List<UserData> users = new List<UserData>();
        /// <summary>
        /// Количество выживших.
        /// </summary>
        private static int survivors = 4;
        /// <summary>
        /// Количество маньяков.
        /// </summary>
        private static int maniacs = 1;
    }
}
