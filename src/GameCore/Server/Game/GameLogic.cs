/*
 * Runs the server side of one match as shared static state. Init binds a level, scans the scene
 * for spawn points and loads character storage. Start then builds players from user data, places
 * map objects on spawn points, and wires reactive cells so that survivor deaths, escapes and
 * generator repairs end the match or open gates. Two coroutines hosted on the ActionManager
 * instance tick player actions, visibility, drops and fear until Reset clears the lists, disposes
 * every subscription gathered in tails and stops the tracked coroutines. Client input arrives
 * through the Input overloads, and results go out through ActionManager.GameOutput.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using GameCore.Data;
using GameCore.Common;
using UnityEngine;
using GameCore.Server.Game.Actions;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Items;
using GameCore.Tools;
using GameCore.Common.Game.Skills;
using GameCore.Data.MapObjects;
using Pathfinding;

namespace GameCore.Server.Game
{
    /// <summary>
    /// Every member is static, so only one match is held at a time. Start appends to the lists
    /// without clearing them, so Reset has to run between matches.
    /// </summary>
    public class GameLogic
    {
        /// <summary>
        /// The instanced Level Data
        /// </summary>
        public static LevelData levelData = null;
        /// <summary>
        /// Picked in Start from all maniac spawn points regardless of their ignore flag. Player
        /// placement picks its own point separately in ProcessSpawn.
        /// </summary>
        public static SpawnPoint maniacSpawn = null;
        public static GameTimer gameTimer;

        /// <summary>
        /// Holds every participant. survivors and maniacs are role subsets filled by InitSurvivor
        /// and InitManiac.
        /// </summary>
        public static List<PlayerObject> players = new List<PlayerObject>();
        public static List<PlayerObject> survivors = new List<PlayerObject>();
        public static List<PlayerObject> maniacs = new List<PlayerObject>();

        /// <summary>
        /// Holds every placed map object; Start sends it to clients and UpdateVisibility walks it
        /// each tick. The typed lists give per-kind access, and gates loses each entry that the
        /// doorsOpened binding opens.
        /// </summary>
        public static List<MapObject> objects = new List<MapObject>();
        public static List<Generator> generators = new List<Generator>();
        public static List<Chest> chests = new List<Chest>();
        public static List<Door> doors = new List<Door>();
        public static List<Gate> gates = new List<Gate>();
        public static List<Exit> exits = new List<Exit>();

        public static List<DropObject> drops = new List<DropObject>();

        /// <summary>
        /// Counts survivors whose isEscaped cell is true, walking every player on each read.
        /// </summary>
        public static int playersLeft
        {
            get
            {
                int count = 0;
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].state.role == Role.Survivor && players[i].state.isEscaped.value)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Writes Hanged straight into the state cell of each AI survivor. Human survivors and
        /// maniacs are left alone.
        /// </summary>
        public static void KillAllBots()
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].state.ai && players[i].state.role == Role.Survivor)
                    players[i].state.state.value = PlayerState.Hanged;
            }
        }

        /// <summary>
        /// Filled by Init from a scene scan. ignore marks a point already taken by a spawned
        /// player, and hidden marks a point that InitObjects left unused.
        /// </summary>
        private static List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

        /// <summary>
        /// Holds coroutines started through AddCoroutine so Reset can stop them, since the two
        /// loops started in Start never end on their own.
        /// </summary>
        private static List<Coroutine> pendingCoroutines = new List<Coroutine>();

        private static System.Random random = new System.Random();

        /// <summary>
        /// Running totals fed by each survivor's isWounded, isDead and isEscaped cells. Start
        /// zeroes them, and the dead and escaped totals end the match when they reach the survivor
        /// count.
        /// </summary>
        public static Cell<int> woundedSurvivors = new Cell<int>();
        public static Cell<int> deadSurvivors = new Cell<int>();
        public static Cell<int> escapedSurvivors = new Cell<int>();

        /// <summary>
        /// generatorsLeft is derived from generatorsRepaired by the binding made in Start.
        /// </summary>
        public static Cell<int> generatorsRepaired = new Cell<int>();
        public static Cell<int> generatorsLeft = new Cell<int>();

        public static Cell<bool> doorsOpened = new Cell<bool>();

        /// <summary>
        /// Gathers every binding and listener made in Start and InitSurvivor so that Reset can
        /// dispose them in one call.
        /// </summary>
        private static ConnectionCollector tails = new ConnectionCollector();

        /// <summary>
        /// Must run before Start, because Start reads spawnPoints, gameTimer and CharactersStorage,
        /// and InitPlayer reads levelData.
        /// </summary>
        public static void Init(LevelData level)
        {
            levelData = level;

            spawnPoints = Object.FindObjectsOfType<SpawnPoint>().ToList();

            gameTimer = new GameTimer();

            CharactersStorage.Init();
            CharactersStorage.Load();
        }

        public static void Start(List<UserData> users)
        {
            // Clearing every ignore flag first lets ProcessSpawn give each player of this match a
            // point that no other player has taken.
            spawnPoints.ForEach(sp => sp.ignore = false);
            maniacSpawn = GetRandomSpawnPoint(SpawnType.Maniac);

            woundedSurvivors.value = 0;
            deadSurvivors.value = 0;
            escapedSurvivors.value = 0;

            // Role setup and spawning happen here, one user at a time. Skills and items load in a
            // second pass on the next line, once every player exists.
            users.ForEach(InitPlayer);

            players.ForEach(InitPlayerSkillsAndItems);

            // Init generators
            generatorsRepaired.value = 0;
            // Up to survivors.Count + 1 generators are placed, but only survivors.Count repairs
            // are needed. With 4 survivors, 5 generators are placed, generatorsLeft becomes 4 − 4
            // = 0 after the fourth repair, and doorsOpened is set. A repair that is undone raises
            // generatorsLeft again.
            generatorsRepaired.Bind(val => generatorsLeft.value = survivors.Count - val).AddTo(tails);

            // Init doors
            doorsOpened.value = false;

            // Init objects
            InitObjects(SpawnType.Generator, sp =>
            {
                var generator = new Generator();
                generator.Init();
                generator.spawnPoint = sp;
                objects.Add(generator);
                generators.Add(generator);
                // Each change of repaired moves the shared counter through GeneratorUpdate. Repair
                // progress is forwarded to ActionManager as a Repair action carrying the new
                // value.
                generator.repaired.ListenUpdates(GeneratorUpdate).AddTo(tails);
                generator.repairProgress.ListenUpdates(val => ActionManager.Do(generator, ActionManager.PlayerAction.Repair, val)).AddTo(tails);
            }, survivors.Count + 1);

            InitObjects(SpawnType.Chest, sp =>
            {
                var chest = new Chest();
                chest.spawnPoint = sp;
                // Each chest holds one random item from storage, and at most 10 chest points are
                // used.
                chest.item = ItemFactory.CreateItem(CharactersStorage.GetRandomItem());
                objects.Add(chest);
                chests.Add(chest);
                chest.unlockProgress.ListenUpdates(val =>
                {
                    // A null item means the chest has already paid out, so later progress updates
                    // are ignored and the item is dropped only once.
                    if (chest.item == null)
                        return;

                    ActionManager.Do(chest, ActionManager.PlayerAction.Unlock, val);
                    if (chest.opened)
                    {
                        // Passing the chest's spawn point makes the drop move to that point's
                        // randomPoint instead of a searched direction.
                        DropItem(chest.item, chest.GetPosition(), chest.spawnPoint);
                        chest.item = null;
                    }
                }).AddTo(tails);
            }, 10);

            // Doors, gates and exits pass no amount, so every spawn point of their type gets an
            // object.
            InitObjects(SpawnType.Door, sp =>
            {
                var door = new Door();
                door.spawnPoint = sp;
                objects.Add(door);
                doors.Add(door);
            });

            InitObjects(SpawnType.Gate, sp =>
            {
                var gate = new Gate();
                gate.spawnPoint = sp;
                objects.Add(gate);
                gates.Add(gate);
            });

            InitObjects(SpawnType.Exit, sp =>
            {
                var exit = new Exit();
                exit.spawnPoint = sp;
                objects.Add(exit);
                exits.Add(exit);
            });

            // Sent after all objects exist, so clients receive the full object list in one Start
            // message.
            ActionManager.GameOutput(ActionManager.GameAction.Start, objects); // Send to clients

            // A loss needs every survivor dead, and a win needs every survivor escaped. Each total
            // is compared with the survivor count on its own.
            deadSurvivors.Bind(val =>
            {
                if (val >= survivors.Count)
                    Quit(false, false);
            }).AddTo(tails);

            escapedSurvivors.Bind(val =>
            {
                if (val >= survivors.Count)
                    Quit(false, true);
            }).AddTo(tails);

            generatorsLeft.Bind(val =>
            {
                if (val <= 0)
                    doorsOpened.value = true;
            }).AddTo(tails);

            doorsOpened.Bind(val =>
            {
                if (val)
                {
                    // Open more gates
                    for (int i = 0; i < 2; i++)
                    {
                        var gate = gates.Random();
                        gates.Remove(gate);
                        gate.opened.value = true;
                    }
                }
            }).AddTo(tails);

            // Run game timer and game logic
            gameTimer.Start();
            // Both loops go through AddCoroutine so that Reset can stop them.
            AddCoroutine(Update());
            AddCoroutine(UpdateFear());
        }

        /// <summary>
        /// Filters spawn points by type. When amount is positive, random extras are hidden until
        /// exactly amount remain, and init then runs on each remaining point. With 12 chest points
        /// and amount 10, two are hidden and ten get chests. With 8 points all 8 are used, and
        /// amount 0 keeps every point.
        /// </summary>
        private static void InitObjects(SpawnType type, System.Action<SpawnPoint> init, int amount = 0)
        {
            var sps = spawnPoints.Where(sp => sp.type == type).ToList();

            while (amount > 0 && sps.Count > amount)
            {
                var sp = sps.Random();
                sp.hidden = true;

                sps.Remove(sp);
            }

            sps.ForEach(init);
        }

        private static void InitPlayer(UserData user)
        {
            int id = 0;
            var playerData = new PlayerData();
            playerData.username = user.username;
            playerData.ai = user.ai;
            // The entry at index 0 is overwritten straight away by the entry for user.characterId.
            // The same id, as a string, selects the level's character data for the role.
            playerData.character = StoragePlayerData.inst.dictionaryCharacters[0];
            id = user.characterId;
            playerData.character =
                StoragePlayerData.inst.dictionaryCharacters[id];

            var player = new PlayerObject();
            player.state = playerData;
            player.data = levelData.characters.GetCharacter(user.role, id.ToString());

            switch (user.role)
            {
                case Role.Survivor:
                    InitSurvivor(player);
                    break;
                case Role.Maniac:
                    InitManiac(player);
                    break;
            }

            // Role setup runs before the player joins players, and spawning runs after.
            players.Add(player);

            ProcessSpawn(player);
        }

        /// <summary>
        /// Survivors get nine abilities and three empty item slots. SaveItemsToInventory later
        /// writes slot i back to the profile at the same index.
        /// </summary>
        private static void InitSurvivor(PlayerObject player)
        {
            survivors.Add(player);

            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Heal")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Free")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Repair")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Unlock")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Collect")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("HealSelf")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("FreeSelf")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("ThrowGrenade")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("ShowMap")));

            for (int i = 0; i < 3; i++)
                player.slots.Add(new Cell<BaseItem>());

            // Each listener adds 1 when its flag turns true and subtracts 1 when it turns false,
            // so the shared totals also follow a flag being cleared.
            player.state.isDead.ListenUpdates(val => deadSurvivors.value += val ? 1 : -1).AddTo(tails);
            player.state.isWounded.ListenUpdates(val => woundedSurvivors.value += val ? 1 : -1).AddTo(tails);
            player.state.isEscaped.ListenUpdates(val => escapedSurvivors.value += val ? 1 : -1).AddTo(tails);
        }

        /// <summary>
        /// Maniacs get seven abilities and no item slots, so item loading and saving change nothing
        /// for them.
        /// </summary>
        private static void InitManiac(PlayerObject player)
        {
            maniacs.Add(player);

            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Hit")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("BreakGenerator")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("BreakDoor")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("DestroyGenerator")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("ThrowKnife")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("ShowMap")));
            AbilityProcessor.AddAbility(player, AbilityFactory.CreateAbility(CharactersStorage.GetAbility("Chainsaw")));
        }

        /// <summary>
        /// AI players skip the profile loadout. A negative skill slot is empty. A slot index picks
        /// both the skill definition from the character's skill list and its level from
        /// skillLevels.
        /// </summary>
        private static void InitPlayerSkillsAndItems(PlayerObject player)
        {
            if (player.state.ai)
                return;

            player.state.character.skillSlots.ToList().ForEach(skillSlot =>
            {
                if (skillSlot < 0)
                    return;

                int skillId = CharactersStorage.Characters[player.state.character.id].skills[skillSlot].id;
                int skillLevel = player.state.character.skillLevels[skillSlot];
                SkillData data = CharactersStorage.Skills[skillId];
                BaseSkill skill = SkillFactory.CreateSkill(data, skillLevel);
                skill.Activate(player);

                player.skills.Add(skill);
            });

            // Each stored item is created with the amount saved in itemSlotsUsefull at the same
            // index and given to the player. Its profile slot is then cleared, so the item exists
            // only in play until SaveItemsToInventory writes it back.
            for (int i = 0; i < player.state.character.itemSlots.Length; i++)
            {
                string itemId = player.state.character.itemSlots[i];
                if (itemId == null)
                    continue;

                ItemData data = CharactersStorage.Items[itemId];
                BaseItem item = ItemFactory.CreateItem(data);
                item.amount.value = player.state.character.itemSlotsUsefull[i];
                ItemProcessor.AddItem(player, item);
                player.state.character.itemSlots[i] = null;
            }
        }

        /// <summary>
        /// Copies each held item's id and remaining amount into the profile slot with the same
        /// index. Slots with no cell, no item or no amount cell are skipped, which leaves that
        /// profile slot as it was (null after loading).
        /// </summary>
        public static void SaveItemsToInventory(PlayerObject player)
        {
            if (player.state.ai)
                return;

            // Save owned items into client profile
            for (int i = 0; i < player.slots.Count; i++)
            {
                if (player.slots[i] == null)
                    continue;
                if (player.slots[i].value == null)
                    continue;
                if (player.slots[i].value.amount == null)
                    continue;

                player.state.character.itemSlots[i] = player.slots[i].value.item.id;
                player.state.character.itemSlotsUsefull[i] = player.slots[i].value.amount.value;
            }
        }

        /// <summary>
        /// Only Quit is handled. A client quit is forced and never counts as a win.
        /// </summary>
        public static void Input(ActionManager.GameAction action, params object[] parameters)
        {
            switch (action)
            {
                case ActionManager.GameAction.Quit:
                    Quit(true, false);
                    break;
            }
        }

        public static void Input(PlayerObject player, ActionManager.PlayerAction action, params object[] parameters)
        {
            switch (action)
            {
                case ActionManager.PlayerAction.UseItem:
                    {
                        var item = (BaseItem)parameters[0];
                        item.Trigger();
                    }
                    break;
                case ActionManager.PlayerAction.UseAbility:
                    {
                        // One ability runs at a time. The first busy ability is cancelled, then
                        // the requested one is analyzed with true, while the periodic tick
                        // analyzes with false.
                        var anyAbility = player.abilities.FirstOrDefault(val => val.busy);
                        if (anyAbility != null)
                            anyAbility.Cancel();

                        var ability = (BaseAbility)parameters[0];
                        ability.Analyze(true);
                    }
                    break;
                case ActionManager.PlayerAction.DropItem:
                    {
                        var item = (BaseItem)parameters[0];
                        // Cancelling first stops any running use. The item is then dropped in a
                        // random visible direction from the player, and the slot that held it is
                        // emptied.
                        item.Cancel();
                        DropItem(item, player.GetPosition());
                        player.slots.First(slot => slot.value == item).value = null;
                    }
                    break;
                case ActionManager.PlayerAction.Damage:
                    // Damage runs as a tracked coroutine so that Reset can stop it partway
                    // through.
                    AddCoroutine(DamageAction.Process(player, (bool)parameters[0]));
                    break;
            }
        }

        /// <summary>
        /// With a spawn point, the drop moves to that point's randomPoint. Without one, random
        /// whole-degree angles are tried, each scaled by 1.2, until a visibility raycast from the
        /// start position to the drop's position succeeds.
        /// </summary>
        public static void DropItem(BaseItem item, Point position, SpawnPoint sp = null)
        {
            var drop = new DropObject();
            drop.position = position;
            if (sp != null)
            {
                drop.move = sp.randomPoint;
            }
            else
            {
                bool found = false;
                while (found == false)
                {
                    int angle = random.Next(360);
                    drop.move = Point.FromAngle(angle) * 1.2f;

                    if (GeomUtils.VisibilityRaycast(drop.position, drop.GetPosition()))
                        found = true;
                }
            }
            drop.item = item;
            // appear counts down by the tick step in DropUpdate: 0.3 becomes 0.15 after one 0.15 s
            // tick and 0 after two.
            drop.appear = 0.3f;
            drops.Add(drop);

            ActionManager.GameOutput(ActionManager.GameAction.Drop, drop);
        }

        /// <summary>
        /// Every 0.15 s this runs auto actions for each player, then visibility, then ages drops,
        /// so visibility is computed after this tick's actions.
        /// </summary>
        private static IEnumerator Update()
        {
            float timeStep = 0.15f;

            while (true)
            {
                players.ForEach(val => CheckPlayerAutoActions(val, timeStep));
                players.ForEach(val => UpdateVisibility(val));
                drops.ForEach(val => DropUpdate(val, timeStep));

                yield return new WaitForSeconds(timeStep);
            }
        }

        /// <summary>
        /// Once a second, each maniac starts one multi-target A* path from its node to every
        /// survivor's node. The path is computed asynchronously, and each survivor's callback sets
        /// fear from its path length: 20 units gives 1 − 20/50 = 0.6, and 50 or more gives 0.
        /// fearDelta holds the change from the previous value. With several maniacs, the path that
        /// finishes last sets the values.
        /// </summary>
        private static IEnumerator UpdateFear()
        {
            while (true)
            {
                maniacs.ForEach(maniac =>
                {
                    var nodes = survivors.Select(surv => GeomUtils.HeightRaycast(surv.GetPosition())).ToArray();
                    var callbacks = survivors.Select(surv => new OnPathDelegate(p =>
                    {
                        float before = surv.state.fear.value;
                        surv.state.fear.value = 1f - Mathf.Clamp(p.GetTotalLength() / 50f, 0f, 1f);
                        surv.state.fearDelta.value = surv.state.fear.value - before;
                    })).ToArray();

                    var path = MultiTargetPath.Construct(GeomUtils.HeightRaycast(maniac.GetPosition()), nodes, callbacks);
                    AstarPath.StartPath(path);
                });

                yield return new WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// Stops and resets the timer, disposes tails and stops tracked coroutines. Spawn points
        /// and counter cells keep their values until Init or Start set them again.
        /// </summary>
        public static void Reset()
        {
            players.Clear();
            survivors.Clear();
            maniacs.Clear();
            objects.Clear();
            generators.Clear();
            doors.Clear();
            chests.Clear();
            gates.Clear();
            exits.Clear();
            drops.Clear();
            gameTimer.Stop();
            gameTimer.Reset();

            tails.Dispose();
            ClearPendingCoroutines();
        }

        /// <summary>
        /// Realtime stamp of the last accepted Quit, used for the cooldown below.
        /// </summary>
        public static float lastQuitAction = 0;

        /// <summary>
        /// Does nothing during level finalization or within 0.25 s of the previous accepted call.
        /// Several triggers at the same moment, such as a last death and a forced quit, therefore
        /// send only one End message.
        /// </summary>
        public static void Quit(bool force, bool win)
        {
            if (Level.gameFinalization)
                return;

            if (Time.realtimeSinceStartup - lastQuitAction < 0.25f) // Cooldown (250 ms)
                return;

            lastQuitAction = Time.realtimeSinceStartup;

            ActionManager.GameOutput(ActionManager.GameAction.End, force, win);
        }

        /// <summary>
        /// Adds one when a generator becomes repaired and removes one when it stops being repaired,
        /// which feeds the generatorsLeft binding.
        /// </summary>
        private static void GeneratorUpdate(bool value)
        {
            generatorsRepaired.value += value ? 1 : -1;
        }

        private static void DropUpdate(DropObject target, float timeStep)
        {
            target.appear -= timeStep;
        }

        private static void CheckPlayerAutoActions(PlayerObject player, float timeStep)
        {
            // Players not yet marked ready by ProcessSpawn are skipped entirely.
            if (player.ready == false)
                return;

            switch (player.state.role)
            {
                case Role.Survivor:
                    {
                        CheckSurvivorActions(player, timeStep);
                    }
                    break;
                case Role.Maniac:
                    {
                        CheckManiacActions(player, timeStep);
                    }
                    break;
            }

            // After the role's actions, every ability is analyzed passively with false.
            player.abilities.ForEach(AnalyzeAbility);
        }

        private static void AnalyzeAbility(BaseAbility ability)
        {
            ability.Analyze(false);
        }

        /// <summary>
        /// Escaped survivors stop all per-tick processing. Healing, freeing, death, scream and
        /// escape checks run before the player's own Step, and idle runs only if none of them left
        /// the player busy.
        /// </summary>
        private static void CheckSurvivorActions(PlayerObject player, float timeStep)
        {
            if (player.state.state.value == PlayerState.Escaped)
                return;

            HealAction.Step(player);
            FreeAction.Step(player);
            DeathAction.Step(player, timeStep);
            ScreamAction.Step(player, timeStep);
            EscapeAction.Step(player);

            player.Step(timeStep, true);
            if (!player.isBusy)
                IdleAction.Process(player);
        }

        /// <summary>
        /// Maniacs only step, passing false where survivors pass true, and fall back to idle when
        /// not busy.
        /// </summary>
        private static void CheckManiacActions(PlayerObject player, float timeStep)
        {
            player.Step(timeStep, false);
            if (!player.isBusy)
                IdleAction.Process(player);
        }

        /// <summary>
        /// Each viewer tests every player and object against its own visionDistance, and always
        /// sees itself. This costs players × (players + objects) checks per tick. Maniacs also run
        /// the level's steps visibility check.
        /// </summary>
        private static void UpdateVisibility(PlayerObject player)
        {
            players.ForEach(pl =>
            {
                player.SetVisible(pl, player == pl || GeomUtils.IsTargetVisible(player, pl, player.data.visionDistance));
            });
            objects.ForEach(obj =>
            {
                player.SetVisible(obj, GeomUtils.IsTargetVisible(player, obj, player.data.visionDistance));
            });
            if (player.state.role == Role.Maniac)
                levelData.steps.CheckVisibility(player);
        }

        /// <summary>
        /// Returns the first drop in list order that is closer than 10 units, or null when none is
        /// in range.
        /// </summary>
        public static DropObject GetNearestDrop(Point from)
        {
            for (int i = 0; i < drops.Count; i++)
            {
                var drop = drops[i];
                if (drop.GetPosition().Distance(from) < 10f)
                    return drop;
            }

            return null;
        }

        /// <summary>
        /// With ignore true, points already flagged ignore are excluded. With false, every point of
        /// the type qualifies.
        /// </summary>
        public static SpawnPoint GetRandomSpawnPoint(SpawnType type, bool ignore = false)
        {
            return spawnPoints.Where(sp => sp.type == type && (ignore == false || sp.ignore == false)).ToList().Random();
        }

        /// <summary>
        /// Coroutines run on the ActionManager instance, and this list lets Reset stop them.
        /// </summary>
        private static void AddCoroutine(IEnumerator enumerator)
        {
            var coroutine = ActionManager.Instance.StartCoroutine(enumerator);
            pendingCoroutines.Add(coroutine);
        }

        /// <summary>
        /// Takes entries off one at a time until the list is empty, stopping each non-null one.
        /// </summary>
        private static void ClearPendingCoroutines()
        {
            while (pendingCoroutines.Count > 0)
            {
                var first = pendingCoroutines.First();
                if (first != null)
                    ActionManager.Instance.StopCoroutine(first);
                pendingCoroutines.Remove(first);
            }
        }

        /// <summary>
        /// Claims an unclaimed spawn point of the role's type, so four survivors with four survivor
        /// points each land on a different point. Setting ready afterwards lets the Update tick
        /// start processing the player.
        /// </summary>
        private static void ProcessSpawn(PlayerObject player)
        {
            player.state.state.value = PlayerState.Normal;
            player.state.activity.value = PlayerActivity.Idle;

            var spawn = GetRandomSpawnPoint(player.state.role == Role.Survivor ? SpawnType.Survivor : SpawnType.Maniac, true);
            spawn.ignore = true;
            player.state.position.value = spawn.position;

            player.ready = true;

            ActionManager.GameOutput(ActionManager.GameAction.Spawn, player);
        }
    }
}
