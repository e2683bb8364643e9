/*
 * Simulated matchmaking lobby for one maniak and four survivors. InitScreen resets the slots,
 * shuffles the order of the survivor slots, fills all five session players with random data,
 * overrides the current player's entry and adds that player plus up to three players who join at
 * once. Update then adds the rest on random timers until the lobby is full, runs a countdown and
 * hands currentUser to UIMainMenu.instance.Spawn. SpawnPlayers later registers every session
 * player with game logic through ActionManager.LobbyInput. maniakCount and survivalCount show how
 * many slots are filled, and playerSurvivalsNumeric keeps the slot order from before any shuffle.
 */
using GameCore.Common;
using GameCore.Common.AudioSystem;
using Galvaro.Tools;
using GameCore.Data;
using GameCore.Tools;
using GameCore.UI.CharacterSelection;
using GameCore.UI.Common;
using GameCore.UI.MainMenu;
using ResourceCollection;
using System;
using UnityEngine;

namespace GameCore.UI.Lobby
{
    public class UILobby : MonoBehaviour, UIRootNode
    {
        /// <summary>
        /// Five means one maniak plus the four survivor slots.
        /// </summary>
        const int maxCountPlayers = 5;
        const float timerStartValue = 5;

        /// <summary>
        /// Used twice: as the chance that a join brings in the maniak, and as the base chance to
        /// stop the joins that happen at once in InitScreen.
        /// </summary>
        const float maniakChanceJoin = 0.3f;
        /// <summary>
        /// Range of the random delay between simulated joins, 1.5 to 10 s, before the non-release
        /// scaling.
        /// </summary>
        const float minTimerAddPlayer = 1.5f;
        const float maxTimerAddPlayer = 10f;

        public UILabel labelCounter;
        public TweenScale tsMainAnchor;

        public GameObject objTimerAnchor;
        public UILabel labelTimer;

        /// <summary>
        /// Reordered by ShuffleArray; index i also selects session survivor i and is the fill order
        /// used by InitSurvival.
        /// </summary>
        public UILobby_CharAnimator[] playerSurvivals = new UILobby_CharAnimator[4];
        /// <summary>
        /// The inspector order captured in the first Awake, before any shuffle; SpawnPlayers uses
        /// it to map shuffled slots back.
        /// </summary>
        GameObject[] playerSurvivalsNumeric = new GameObject[4];
        public UILobby_ManiakAnimator playerManiak = new UILobby_ManiakAnimator();

        public UIButton BtnBack;

        int maniakCount;
        int survivalCount;
        /// <summary>
        /// A positive value counts down to the next simulated join; zero or below means idle.
        /// </summary>
        float timerToAdd;
        /// <summary>
        /// A positive value is the running start countdown; zero or below means idle.
        /// </summary>
        float timerToStart;

        /// <summary>
        /// While true, new slots jump to their final state instead of animating in.
        /// </summary>
        bool isForceInitState;
        bool isPlayerManiakValue;

        /// <summary>
        /// Integer currently shown on labelTimer, compared with the live timer to detect when a
        /// second passes.
        /// </summary>
        int currentTimerLabel;

        UserData currentUser;

        public static UILobby instance { get { return StateMachine.PanelPool.Get<UILobby>(); } }

        /// <summary>
        /// Guards Awake because InitScreen also calls it directly, which can happen before Unity
        /// has woken an inactive object.
        /// </summary>
        bool isAwaked;

        // Метод создает игровых персонажей для убийцы и всех выживших
        public static void SpawnPlayers()
        {
            // Спавн убийцы
            InitGameLogicCharacter(GameSessionData.playerManiak);

            // Спавн выжившего
            for (int a = 0; a < 4; a++)
            {
                // For each slot in original order, finds where the shuffle moved it and joins the
                // survivor at that index; e.g. if original slot 0 now sits at index 2,
                // palyerSurvivals[2] joins first.
                for (int i = 0; i < 4; i++)
                {
                    if (instance.playerSurvivalsNumeric[a] == instance.playerSurvivals[i].gameObject)
                    {
                        InitGameLogicCharacter(GameSessionData.palyerSurvivals[i]);
                        break;
                    }
                }
            }
        }

        void Awake()
        {
            if (isAwaked)
                return;
            isAwaked = true;

            // Runs only on the first Awake, so it records the unshuffled order.
            for (int a = 0; a < 4; a++)
            {
                playerSurvivalsNumeric[a] = playerSurvivals[a].gameObject;
            }

            EventDelegate.Add(BtnBack.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                // Back returns to character selection without resetting lobby state; the next
                // InitScreen resets it.
                UICharacterSelection.instance.InitScreen();
            });
        }

        public void InitScreen(bool isPlayerManiak)
        {
            // Makes sure the slot order is recorded and the back button is wired even if Unity has
            // not yet called Awake.
            Awake();

            isPlayerManiakValue = isPlayerManiak;

            UILoadingScreen.instance.Prepare("Бункер",
                !isPlayerManiak);

            // Clears every slot and resets counts and the timer label before anything is added.
            SetNull();
            CharactersCollection.SetNullAvatarsList();

            ShuffleArray();
            ShuffleArray();

            // Случайно выбираем каждого убийцу и выжившего
            GameSessionData.palyerSurvivals[0].GenerateRandom(false);
            GameSessionData.palyerSurvivals[1].GenerateRandom(false);
            GameSessionData.palyerSurvivals[2].GenerateRandom(false);
            GameSessionData.palyerSurvivals[3].GenerateRandom(false);
            GameSessionData.playerManiak.GenerateRandom(true);

            // Теперь переопределяем данные текущего игрока
            if (isPlayerManiakValue)
            {
                GameSessionData.playerManiak.isCurrentPlayer = true;
                GameSessionData.playerManiak.playerName = "Вы";
                GameSessionData.playerManiak.characterId = StoragePlayerData.inst.selectedManiak;

                currentUser = new UserData(GameSessionData.playerManiak);
            }
            else
            {
                // A current survivor always takes session index 0, which InitSurvival pairs with
                // playerSurvivals[0], the first slot after the shuffle.
                GameSessionData.palyerSurvivals[0].isCurrentPlayer = true;
                GameSessionData.palyerSurvivals[0].playerName = "Вы";
                GameSessionData.palyerSurvivals[0].characterId = StoragePlayerData.inst.selectedSurvival;

                currentUser = new UserData(GameSessionData.palyerSurvivals[0]);
            }

            // Задаем персонажам данные для инициализации
            for (int a = 0; a < 4; a++)
            {
                // Each slot gets its position in the shuffled array as its session index.
                playerSurvivals[a].InitParams(a);
            }

            // Спавн текущего игрока
            isForceInitState = true;

            // The current player is added first, directly in its final state because
            // isForceInitState is true.
            if (isPlayerManiak)
                InitManiak();
            else
                InitSurvival();

            // Joins at once unless a roll stops the loop, with stop chances of 0.3, 0.5 and 0.7;
            // all three join with probability 0.7 × 0.5 × 0.3 = 0.105.
            for (int a = 0; a < 3; a++)
            {
                if (UnityEngine.Random.value < maniakChanceJoin + a * 0.2f)
                    break;

                JoinPlayer();
            }
            // From here on, joins animate in.
            isForceInitState = false;

            SetTimerAddPlayer();

            // Keeps the countdown idle until the lobby fills.
            timerToStart = 0;

            StateMachine.State = StateMachine.GameState.Lobby;
        }

        // Метод собирает информацию о создаваемом персонаже в одну структуру и вызывает событие
        // подключения персонажа к лобби
        static void InitGameLogicCharacter(GameSessionData.PlayerData plData)
        {
            // The UserData built here for the current player replaces currentUser, so Spawn later
            // receives the same data that was joined into game logic.
            UserData user = new UserData(plData);
            if (plData.isCurrentPlayer)
            {
                instance.currentUser = user;
            }

            ActionManager.LobbyInput(ActionManager.LobbyAction.Join, user);
        }

        void JoinPlayer()
        {
            // Full lobby: logs an error and adds no one.
            if (survivalCount + maniakCount == maxCountPlayers)
            {
                Debug.LogError("Все игроки инициализированы");
                return;
            }

            // While the maniak slot is empty, each join has a 30% chance to fill it; once four
            // survivors are in, only the maniak can join. If the current player is the maniak,
            // every later join is a survivor.
            if (maniakCount == 0 && UnityEngine.Random.value < maniakChanceJoin)
            {
                InitManiak();
            }
            else if (survivalCount == 4)
            {
                InitManiak();
            }
            else
            {
                InitSurvival();
            }
        }

        void InitManiak()
        {
            // Only one maniak slot exists; a second request only logs an error.
            if (maniakCount < 1)
            {
                maniakCount++;

                if (isForceInitState)
                    playerManiak.SetFinish();
                else
                    playerManiak.PlayFormStart();
            }
            else
            {
                Debug.LogError("Лишняя инициализация маньяка");
            }
        }

        void InitSurvival()
        {
            // Survivor slots are filled in shuffled order; the index is used before the count is
            // increased.
            if (survivalCount < playerSurvivals.Length)
            {
                if (isForceInitState)
                    playerSurvivals[survivalCount].SetFinish();
                else
                    playerSurvivals[survivalCount].PlayFormStart();

                survivalCount++;
            }
            else
            {
                Debug.LogError("Лишняя инициализация выжившего");
            }
        }

        void Update()
        {
            // Labels are refreshed before the timers advance, so they show the previous frame's
            // values.
            UpdateCounter();
            UpdateStartTimer();

            CheckTimerAddPlayer();
            CheckTimerToStart();
        }

        void SetNull()
        {
            for (int a = 0; a < playerSurvivals.Length; a++)
            {
                playerSurvivals[a].SetNull();
            }
            playerManiak.SetNull();

            maniakCount = 0;
            survivalCount = 0;
            currentTimerLabel = 0;

            // Hides the countdown until SetTimerStart shows it again.
            objTimerAnchor.SetObjActive(false);
        }

        void ShuffleArray()
        {
            for (int a = 0; a < playerSurvivals.Length; a++)
            {
                var temp = playerSurvivals[a];

                // r from RandomRange is at most Length − 1, so a + 1 + r is at most 2·Length − 1
                // and one subtraction wraps it back into range; e.g. a = 3, r = 1 gives 5 − 4 = 1,
                // swapping slot 3 with slot 1.
                int rand = a + 1 + NGUITools.RandomRange(0, playerSurvivals.Length - 1);
                if (rand >= playerSurvivals.Length)
                {
                    rand -= playerSurvivals.Length;
                }

                playerSurvivals[a] = playerSurvivals[rand];

                playerSurvivals[rand] = temp;
            }
        }

        void UpdateCounter()
        {
            // Counts all players who have joined, the current player included.
            labelCounter.text = string.Format("Игроков в очереди: {0} из {1}",
                maniakCount + survivalCount, maxCountPlayers);
        }

        void UpdateStartTimer()
        {
            int currentTimerValue = (int)timerToStart;

            // When the integer part drops below the shown number, it plays a heartbeat and a
            // pulse, then updates the label 0.2 s later; e.g. 3.0 → 2.99 pulses and shows 2
            // afterwards. While the pulse tween runs, no second pulse or update is queued.
            if (currentTimerValue < currentTimerLabel)
            {
                if (!labelTimer.GetComponent<TweenScale>().enabled)
                {
                    AudioManager.Play(AudioList.HeartBit);
                    GalvaroTweensAnimator.PlayFormStart(labelTimer.GetComponent<TweenScale>());

                    Invoke(nameof(UpdateStartTimerForce), 0.2f);
                }
            }
            else
            {
                // The label is updated at once when the value stays the same or rises, such as
                // when SetTimerStart jumps from 0 to 5.
                UpdateStartTimerForce();
            }
        }

        void UpdateStartTimerForce()
        {
            int currentTimerValue = (int)timerToStart;
            currentTimerLabel = currentTimerValue;

            labelTimer.text = currentTimerValue.ToString();
        }

        void SetTimerAddPlayer()
        {
            // When the lobby is full, a short fixed wait is set so that the next expiry in
            // CheckTimerAddPlayer starts the countdown instead of adding a player.
            if (maniakCount + survivalCount == maxCountPlayers)
            {
                timerToAdd = 2;
                return;
            }

            timerToAdd = minTimerAddPlayer + UnityEngine.Random.value * (maxTimerAddPlayer - minTimerAddPlayer);
            if (!ActionManager.Instance.isReleaseVersion)
            {
                // Non-release builds scale the join delay to 0.3 to 2 s.
                timerToAdd *= 0.2f;
            }
        }

        void SetTimerStart()
        {
            // 5.99 makes the label start at 5 rather than 6; it shows 5 for 0.99 s, then 4 down to
            // 0 for one second each, and Spawn runs when the timer reaches 0. Non-release builds
            // use 2.99 instead.
            timerToStart = timerStartValue + 1 - 0.01f;
            if (!ActionManager.Instance.isReleaseVersion)
            {
                timerToStart = 3 - 0.01f;
            }

            // Shows the countdown anchor and fades it in.
            objTimerAnchor.SetObjActive();
            GalvaroTweensAnimator.PlayFormStart(objTimerAnchor.GetComponent<TweenAlpha>());
        }

        void CheckTimerAddPlayer()
        {
            // Acts only once, when the timer crosses zero; after SetTimerStart it stays at zero or
            // below and stops counting.
            if (timerToAdd <= 0)
                return;

            timerToAdd -= Time.deltaTime;

            if (timerToAdd <= 0)
            {
                if (maniakCount + survivalCount < maxCountPlayers)
                {
                    AudioManager.Play(AudioList.MenuEvent);
                    JoinPlayer();
                    // If this join filled the lobby, the timer is set to 2 s, and its next expiry
                    // starts the countdown.
                    SetTimerAddPlayer();
                }
                else
                {
                    SetTimerStart();
                }
            }
        }

        void CheckTimerToStart()
        {
            if (timerToStart <= 0)
                return;

            timerToStart -= Time.deltaTime;

            if (timerToStart <= 0)
            {
                // Fires once, when the countdown crosses zero, and hands the current player's data
                // to the main menu to spawn.
                UIMainMenu.instance.Spawn(currentUser);
            }
        }

        /// <summary>
        /// Small holder of an avatar number and a player name that defaults to "noname".
        /// </summary>
        class PlayerData
        {
            public int avatarNumber;
            public string playerName = "noname";
        }
    }
}
