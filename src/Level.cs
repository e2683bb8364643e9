/*
 * Drives the scene side of a match on the "/Map" object. Output receives game-level events (spawn,
 * start, drop, end) and Do receives per-character actions; both dispatch by enum to private
 * handlers and cast untyped parameters. StartLevel binds map data to the controllers that each
 * object type registers by spawn point, CreateCharController builds character objects and
 * subscribes to their state streams, and EndLevel tears everything down through Reset. Update
 * polls for the end-of-match condition and prunes collected drops. Subscriptions go into tails, so
 * Reset disposes them all at once.
 */
using System.Linq;

public class Level : UnityEngine.MonoBehaviour
{
	public const float lowFearLevel = 0.2f;

	/// <summary>
	/// Set true by StartLevel and false by Reset.
	/// </summary>
	public static bool isReadyToShowMessages = false;
	/// <summary>
	/// True while EndLevel runs, so the death and escape listeners do not call Quit again during
	/// teardown.
	/// </summary>
	public static bool gameFinalization = false;
	public static System.Collections.Generic.List<GameCore.Common.Game.CharController> listOfChars = new System.Collections.Generic.List<GameCore.Common.Game.CharController>();

	public GameCore.Data.LevelData levelData;
	public GameCore.Common.Game.CameraController cameraController;
	public GameCore.Common.Game.CharController characterController;
	public UnityEngine.Transform container;

	public System.Collections.Generic.Dictionary<GameCore.Data.IMapObject, GameCore.Common.Game.CharController> characters =
        new System.Collections.Generic.Dictionary<GameCore.Data.IMapObject, GameCore.Common.Game.CharController>();
	public System.Collections.Generic.List<GameCore.Common.Game.CharController> survivors =
        new System.Collections.Generic.List<GameCore.Common.Game.CharController>();
	public System.Collections.Generic.List<GameCore.Common.Game.CharController> maniacs =
        new System.Collections.Generic.List<GameCore.Common.Game.CharController>();
	public System.Collections.Generic.Dictionary<GameCore.Data.IMapObject, GameCore.Data.MapObject> mapObjects =
        new System.Collections.Generic.Dictionary<GameCore.Data.IMapObject, GameCore.Data.MapObject>();
	public System.Collections.Generic.Dictionary<GameCore.Data.IMapObject, GameCore.UI.Map.DropView> drops =
        new System.Collections.Generic.Dictionary<GameCore.Data.IMapObject, GameCore.UI.Map.DropView>();
	public System.Collections.Generic.List<UnityEngine.GameObject> toDestroy =
        new System.Collections.Generic.List<UnityEngine.GameObject>();

	public Stream<GameCore.Data.MinimapNotification> notifications =
        new Stream<GameCore.Data.MinimapNotification>();

	private ConnectionCollector tails = new ConnectionCollector();

	/// <summary>
	/// Starts true and is set true again at the end of StartLevel; no shown code sets it false.
	/// </summary>
	public bool inited = true;

	private static Level instanceValue;

	public static Level instance
	{
		get
		{
			// Looks the component up once under the root "/Map" object and caches it, so every
			// later static access reuses that instance.
			if (instanceValue == null)
			{
				instanceValue = UnityEngine.GameObject.Find("/Map").GetComponentInChildren<Level>();
			}
			return instanceValue;
		}
	}

	public static GameCore.Common.Game.CharController playerCharacter => instance.cameraController.currentPlayer;

	public static bool isPlayerCharacterStunDead => !playerCharacter.state.isAlife;

	/// <summary>
	/// Searches survivors before maniacs and returns null when neither list holds the object.
	/// </summary>
	public static GameCore.Common.Game.CharController GetCharacterByPlayerObject(GameCore.Data.PlayerObject po)
	{
		foreach (var survivor in instance.survivors)
		{
			if (survivor.playerObject == po)
				return survivor;
		}
		foreach (var maniac in instance.maniacs)
		{
			if (maniac.playerObject == po)
				return maniac;
		}
		return null;
	}

	/// <summary>
	/// Each case casts parameters by position, so callers must pass the exact types: Spawn takes a
	/// PlayerObject, Start a list of MapObject, Drop a DropObject, and End two bools (force, win).
	/// </summary>
	public void Output(GameCore.Common.ActionManager.GameAction action, params object[] parameters)
	{
		switch (action)
		{
			case GameCore.Common.ActionManager.GameAction.Spawn:
			{
				SpawnPlayer((GameCore.Data.PlayerObject) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.GameAction.Start:
			{
				StartLevel((System.Collections.Generic.List<GameCore.Data.MapObject>) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.GameAction.Drop:
			{
				DropItem((GameCore.Data.DropObject) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.GameAction.End:
			{
				StartCoroutine(EndLevel((bool) parameters[0], (bool) parameters[1]));
				break;
			}
		}
	}

	/// <summary>
	/// Actions for objects without a character are ignored. Heal, Free, Repair and Unlock are
	/// accepted but have no effect here.
	/// </summary>
	public void Do(GameCore.Data.IMapObject target, GameCore.Common.ActionManager.PlayerAction action, params object[] parameters)
	{
		if (characters.ContainsKey(target) == false)
			return;

		switch (action)
		{
			case GameCore.Common.ActionManager.PlayerAction.Move:
			{
				characters[target].Move((GameCore.Data.Point) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.SetState:
			{
				characters[target].SetState((GameCore.Data.PlayerState) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.SetActivity:
			{
				characters[target].SetActivity((GameCore.Data.PlayerActivity) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.CollectDrop:
			{
				GameCore.Data.DropObject drop = (GameCore.Data.DropObject) parameters[0];
				// The view is destroyed and unregistered before the character is told, so a second
				// CollectDrop for the same drop finds no key and does nothing.
				if (drop != null && drops.ContainsKey(drop))
				{
					GameCore.UI.Map.DropView dropView = drops[drop];
					Destroy(dropView.gameObject);
					drops.Remove(drop);
					characters[target].CollectDrop(drop);
				}
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Hang:
			{
				characters[target].Hang((GameCore.Data.SpawnPoint) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Scream:
			{
				((GameCore.Data.PlayerObject) target).screamStream.Send((GameCore.Data.Scream) parameters[0]);
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Heal:
			{
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Free:
			{
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Repair:
			{
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Unlock:
			{
				break;
			}
			case GameCore.Common.ActionManager.PlayerAction.Death:
			{
				characters[target].SetDeathProgress((float) parameters[0]);
				break;
			}
		}
	}

	public void Act(GameCore.Data.IMapObject actor, GameCore.Data.IMapObject target, GameCore.Common.ActionManager.PlayerAction action, params object[] parameters)
	{
		switch (action)
		{
		}
	}

    /// <summary>
    /// Each map object type is matched to its scene controller through the static table that
    /// controller fills with its spawn point. The indexer throws when no controller registered that
    /// spawn point, so the null checks only skip entries stored as null.
    /// </summary>
    private void StartLevel(System.Collections.Generic.List<GameCore.Data.MapObject> objects)
	{
		isReadyToShowMessages = true;

		System.Collections.Generic.List<GameCore.Data.SpawnPoint> spawns = UnityEngine.Object.FindObjectsOfType<GameCore.Data.SpawnPoint>().ToList();
		// Hidden spawn points are removed before objects are bound, so only visible ones stay in
		// the scene.
		spawns.ForEach(sp =>
		{
			//Destroy hidden spawn points
			if (sp.hidden)
				Destroy(sp.gameObject);
		});
		System.Collections.Generic.List<GameCore.Data.MapObjects.Door> doors = objects.OfType<GameCore.Data.MapObjects.Door>().ToList();
		doors.ForEach(door =>
		{
			DoorController doorController = DoorController.doors[door.spawnPoint];
			if (doorController == null)
				return;

			doorController.door = door;

			GameCore.UI.Map.PlayerStatusbarManager.inst.InitTarget(door, doorController.spawn.gameObject);
		});
		System.Collections.Generic.List<GameCore.Data.MapObjects.Gate> gates = objects.OfType<GameCore.Data.MapObjects.Gate>().ToList();
		gates.ForEach(gate =>
		{
			GameCore.Common.Game.Objects.GateController gateController = GameCore.Common.Game.Objects.GateController.gates[gate.spawnPoint];
			if (gateController == null)
				return;

			gateController.gate = gate;

			gateController.DisableWalkability();
		});
		System.Collections.Generic.List<GameCore.Data.MapObjects.Chest> chests = objects.OfType<GameCore.Data.MapObjects.Chest>().ToList();
		chests.ForEach(chest =>
		{
			ChestController chestController = ChestController.chests[chest.spawnPoint];
			if (chestController == null)
				return;

			chestController.chest = chest;

			GameCore.UI.Map.PlayerStatusbarManager.inst.InitTarget(chest, chestController.gameObject);

			// Chests get the shared penalty update from DisableWalkability and also a separate
			// update over the same 0.3-unit expanded bounds that changes node walkability.
			chestController.DisableWalkability();

			UnityEngine.Bounds bounds = chestController.collider.bounds;
			bounds.Expand(0.3f);
			Pathfinding.GraphUpdateObject graphUpdate = new Pathfinding.GraphUpdateObject(bounds);
			graphUpdate.modifyWalkability = true;
			AstarPath.active.UpdateGraphs(graphUpdate);
		});
		System.Collections.Generic.List<GameCore.Data.MapObjects.Generator> generators = objects.OfType<GameCore.Data.MapObjects.Generator>().ToList();
		generators.ForEach(generator =>
		{
			GameCore.Common.Game.Objects.GeneratorController generatorController = GameCore.Common.Game.Objects.GeneratorController.generators[generator.spawnPoint];
			if (generatorController == null)
				return;

			generatorController.generator = generator;

			GameCore.UI.Map.PlayerStatusbarManager.inst.InitTarget(generator, generatorController.gameObject);

			generatorController.DisableWalkability();
		});

		// Ability and successful scream notifications from every survivor are forwarded into the
		// shared notifications stream, which CreateCharController relays to maniacs.
		GameCore.Server.Game.GameLogic.survivors.ForEach(player =>
		{
			player.abilityStartStream.Listen(ability =>
			{
				GameCore.Data.MinimapNotification notification = ability.notification;
				if (notification != null)
				{
					notifications.Send(notification);
				}
			}).AddTo(tails);
			player.screamStream.Listen(scream =>
			{
				//Failed scream can not send notifications
				if (scream.success == false)
					return;

				GameCore.Data.MinimapNotification notification = scream.notification;
				if (notification != null)
				{
					notifications.Send(notification);
				}
			}).AddTo(tails);
		});
		// ToDictionary throws if two objects are equal, so the object list must be unique.
		this.mapObjects = objects.ToDictionary(obj => (GameCore.Data.IMapObject) obj);
		GameCore.Common.StateMachine.State = GameCore.Common.StateMachine.GameState.Game;
		GameCore.UI.Map.UIMap.inst.Set(GameCore.Common.Lobby.LobbyController.currentUser.role);
		this.inited = true;
	}

	/// <summary>
	/// Non-AI players go through InitCharacter and become the controlled character. AI players are
	/// created only if they are not already in characters.
	/// </summary>
	private void SpawnPlayer(GameCore.Data.PlayerObject player)
	{
		if (player.state.ai == false)
		{
			InitCharacter(player);
		}
		else
		{
			CreateCharacter(player);
		}
	}

	/// <summary>
	/// Timing: one second, then, unless forced, the win or lose sound, three seconds and the
	/// rewards screen, then two quarter-second pauses between server reset, scene reset and
	/// DestroyGame. A normal end takes 4.5 seconds and a forced end 1.5.
	/// </summary>
	private System.Collections.IEnumerator EndLevel(bool force, bool win)
	{
		Level.gameFinalization = true;

		yield return new UnityEngine.WaitForSeconds(1f);

		if (force == false)
		{
			//Audio
			if (win)
				GameCore.Common.AudioSystem.AudioManager.Play(GameCore.Common.AudioSystem.AudioList.Win);
			else
				GameCore.Common.AudioSystem.AudioManager.Play(GameCore.Common.AudioSystem.AudioList.Lose);

			bool relativeResult = GameCore.Common.Lobby.LobbyController.currentUser == null ? win :
									GameCore.Common.Lobby.LobbyController.currentUser.role == GameCore.Data.Role.Survivor ? win : !win;

			yield return new UnityEngine.WaitForSeconds(3f);

			GameCore.UI.Rewards.UIRewards.instance.Init();
		}

		// Server state is reset before the scene, and DestroyGame runs last, after Reset has
		// cleared every character.
		GameCore.Server.Game.GameLogic.Reset();

		yield return new UnityEngine.WaitForSeconds(0.25f);

		Reset();

		yield return new UnityEngine.WaitForSeconds(0.25f);

		GameCore.Common.StateMachine.Instance.DestroyGame();

		Level.gameFinalization = false;
	}


	/// <summary>
	/// Clears static and instance lists so the next match starts empty. Destroying
	/// characterController removes only that component, not its GameObject.
	/// </summary>
	private void Reset()
	{
		isReadyToShowMessages = false;

		cameraController.Reset();

		GameCore.UI.Map.Minimap.UIMinimap.ClearNotifications();

		listOfChars.Clear();
		survivors.Clear();
		maniacs.Clear();

		levelData.steps.Clear();
		levelData.steps.SetActive(false);

		// Each RemoveCharacter call with dead false deletes one key and destroys its object, so
		// the loop ends when the dictionary is empty.
		while (characters.Count > 0)
		{
			this.RemoveCharacter((GameCore.Data.PlayerObject) characters.Keys.First(), false);
		}

		toDestroy.ForEach(Destroy);
		toDestroy.Clear();

		GameCore.UI.Map.PlayerStatusbarManager.inst.Reset();

		//Clear destroy subscribes
		if (characterController != null)
			Destroy(characterController);

		tails.Dispose();
	}

	/// <summary>
	/// Builds the character, then keeps the camera on it whenever its state becomes Normal or
	/// Wounded, and maps its death or escape to a loss or win through Quit.
	/// </summary>
	private void InitCharacter(GameCore.Data.PlayerObject playerObject)
	{
		CreateCharController(playerObject);

		characterController = characters[playerObject];

		characterController.state.state.Bind(state => {
			switch (state)
			{
				case GameCore.Data.PlayerState.Normal:
				{
					cameraController.ShowPlayer(characterController);
					break;
				}
				case GameCore.Data.PlayerState.Wounded:
				{
					cameraController.ShowPlayer(characterController);
					break;
				}
			}
		}).AddTo(characterController.tails);

		cameraController.ShowPlayer(characterController);

		// ListenUpdates is used rather than Bind, so only changes after subscription can end the
		// game.
		playerObject.state.isDead.ListenUpdates(val => {
			if (val == true && Level.gameFinalization == false)
			{
				PlayerDeadFinish();
			}
		}).AddTo(tails);

		playerObject.state.isEscaped.ListenUpdates(val => {
			if (val == true && Level.gameFinalization == false)
			{
				GameCore.UI.Map.UIMap.inst.TweenLight(2f);
				PlayerEscapedFinish();
			}
		}).AddTo(tails);

		switch (GameCore.Common.SettingsController.instance.controlType)
		{
			case GameCore.Enums.ControlType.Touch:
			{
				characterController.gameObject.AddComponent<GameCore.Common.Game.Controller.Player.PlayerTouchController>();

				break;
			}
			case GameCore.Enums.ControlType.Joystick:
			{
				characterController.gameObject.AddComponent<GameCore.Common.Game.Controller.Player.PlayerJoystickController>();

				break;
			}
		}

		// Step markers are shown only when the local player is a maniac.
		levelData.steps.SetActive(playerObject.state.role == GameCore.Data.Role.Maniac);
	}

	private void PlayerDeadFinish()
	{
		GameCore.Server.Game.GameLogic.Quit(false, false);
	}

	private void PlayerEscapedFinish()
	{
		GameCore.Server.Game.GameLogic.Quit(false, true);
	}

	/// <summary>
	/// Instantiates the prefab under container and registers the controller in characters,
	/// listOfChars and the camera. Survivors also get a StepController and a top-line entry;
	/// maniacs get every map notification forwarded to them.
	/// </summary>
	private void CreateCharController(GameCore.Data.PlayerObject playerObject)
	{
		playerObject.timeBeforeStartGame = GameCore.UI.Map.UIMap.GetTimerBeforeStart();

		//Create
		UnityEngine.GameObject characterObject = Instantiate<UnityEngine.GameObject>(playerObject.data.prefab, container);
		characterObject.name = playerObject.state.username;

		// Listed in toDestroy so Reset can destroy it even if it leaves characters first.
		toDestroy.Add(characterObject);

		GameCore.UI.Map.PlayerStatusbarManager.inst.InitPlayer(playerObject);

		GameCore.Common.Game.CharController controller = characterObject.AddComponent<GameCore.Common.Game.CharController>();
		controller.Init(playerObject);

		characters[playerObject] = controller;
		listOfChars.Add(controller);

		controller.state.state.Bind(state =>
		{
			switch (state)
			{
				case GameCore.Data.PlayerState.Hanged:
				{
					if (Level.instance.cameraController.currentPlayer != controller)
					{
						string text = "[F43D3DFF]Маньяк поймал " + controller.state.shortUsername;
						GameCore.UI.Common.UIDialogs.listOfMessages.Add(text);
					}
					else
					{
						GameCore.UI.Common.UIDialogs.listOfMessages.Add("[F43D3DFF]Маньяк поймал вас.\nЖдите помощи.");
					}

					break;
				}
			}
		}).AddTo(controller.tails);

		switch (playerObject.state.role)
		{
			case GameCore.Data.Role.Survivor:
			{
				survivors.Add(controller);

				characterObject.AddComponent<GameCore.Common.Game.StepController>();

				GameCore.UI.Map.UIMapTopLine.inst.AddSurvivor(controller);

				break;
			}

			case GameCore.Data.Role.Maniac:
			{
				maniacs.Add(controller);

				break;
			}
		}

		// A bot controller is added only when both the player is AI and bots are enabled in
		// settings.
		if (playerObject.state.ai == true && GameCore.Common.SettingsController.instance.bots == true)
		{
			characterObject.AddComponent<GameCore.Common.Game.Controller.AI.AIController>();
		}

		if (playerObject.state.role == GameCore.Data.Role.Maniac)
		{
			notifications.Listen(notification =>
			{
				playerObject.SendNotification(notification, 0f, 0f);
			}).AddTo(tails);
		}

		cameraController.AddPlayer(controller);

		GameCore.UI.Map.PlayerStatusbarManager.inst.InitTarget(playerObject, characterObject);
	}

	private void CreateCharacter(GameCore.Data.PlayerObject playerObject)
	{
		if (characters.ContainsKey(playerObject) == true)
		{
			return;
		}

		CreateCharController(playerObject);
	}

	/// <summary>
	/// With dead true, the object stays in the scene and in toDestroy, so Reset still destroys it
	/// later.
	/// </summary>
	private void RemoveCharacter(GameCore.Data.PlayerObject playerObject, bool dead)
	{
		if (characters.ContainsKey(playerObject) == false)
			return;

		UnityEngine.GameObject charObj = characters[playerObject].gameObject;

		if (dead == false)
		{
			toDestroy.Remove(charObj);

			Destroy(charObj);
		}

		characters.Remove(playerObject);
	}

	/// <summary>
	/// Spawns the drop view, plays the drop sound positioned on it, and registers it in drops and
	/// toDestroy. The glow turns on only when the arc tween finishes.
	/// </summary>
	private void DropItem(GameCore.Data.DropObject dropObject)
	{
		GameCore.UI.Map.DropView drop = Instantiate<GameCore.UI.Map.DropView>(levelData.drop, container);
		GameCore.UI.Prefab.PrefabObject.InstantiatePrefab(dropObject.item.item.name, drop.item);
		drops.Add(dropObject, drop);
		//Sounds
		GameCore.Common.AudioSystem.AudioManager.Play(GameCore.Common.AudioSystem.AudioList.ItemDrop);
		GameCore.Common.AudioSystem.AudioManager.AddSound3D(GameCore.Common.AudioSystem.AudioManager.lastUsedSource, drop.transform);
		drop.Init();
		toDestroy.Add(drop.gameObject);
		TweenPosition tween = drop.gameObject.AddComponent<TweenPosition>();
		// The drop arcs from 0.5 above the ground at its start position to 0.05 above the ground
		// at GetPosition, rising 1 unit mid-flight over the appear duration.
		tween.from = GameCore.Tools.GeomUtils.HeightRaycast(dropObject.position, default(GameCore.Data.Point)) + UnityEngine.Vector3.up * 0.5f;
		tween.to = GameCore.Tools.GeomUtils.HeightRaycast(dropObject.GetPosition(), default(GameCore.Data.Point)) + UnityEngine.Vector3.up * 0.05f;
		tween.arcDisplacement = UnityEngine.Vector3.up * 1f;
		tween.duration = dropObject.appear;

		EventDelegate.Add(tween.onFinished, () => {
			drop.glow.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Sorts characters of the given role by distance and takes the first; returns null when no
	/// character has that role.
	/// </summary>
	public GameCore.Common.Game.CharController GetNearestTarget(GameCore.Data.Point from, GameCore.Data.Role role)
	{
		System.Linq.IOrderedEnumerable<GameCore.Common.Game.CharController> roleCharacters = characters.Values
			.Where(val => val.state.role == role)
			.OrderBy(val => val.state.position.value.Distance(from));
		return roleCharacters.FirstOrDefault();
	}

	/// <summary>
	/// Runs every frame: debug keys in non-release builds, the end-of-match check, and cleanup of
	/// destroyed drop views.
	/// </summary>
	private void Update()
	{
		// The F key sets the local maniac's state to Hanged, in test builds only.
		if (!GameCore.Common.ActionManager.Instance.isReleaseVersion && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.F) == true)
		{
			// Keys are copied to a list, so the state change cannot disturb the enumeration.
			System.Collections.Generic.List<GameCore.Data.IMapObject> keys = characters.Keys.ToList();

			//Force hang the player's own maniac
			foreach (GameCore.Data.IMapObject playerObj in keys)
			{
				if (characters[playerObj].playerObject.state.role == GameCore.Data.Role.Maniac)
				{
					if (cameraController.currentPlayer != null && characters[playerObj].playerObject == cameraController.currentPlayer.playerObject)
					{
						characters[playerObj].playerObject.state.state.value = GameCore.Data.PlayerState.Hanged;
					}
				}
			}
		}

		//Testing Dead Player
		if (cameraController != null && cameraController.currentPlayer != null)
		{
			// A maniac counts as alive unless it is Dead, Hanged or Escaped. With two maniacs, one
			// Hanged and one Normal, maniacAlive is true and nothing ends.
			bool maniacAlive = false;

			// PART 1: check maniac death
			foreach (GameCore.Data.IMapObject playerObj in characters.Keys.ToList())
			{
				if (characters[playerObj].playerObject.state.role != GameCore.Data.Role.Maniac)
					continue;

				GameCore.Data.PlayerState state = characters[playerObj].playerObject.state.state.value;

				//Skip dead, hanged and escaped maniacs
				if (state == GameCore.Data.PlayerState.Dead ||
					state == GameCore.Data.PlayerState.Hanged ||
					state == GameCore.Data.PlayerState.Escaped)
				{
					continue;
				}

				//We got alive manic
				maniacAlive = true;
				break;
			}

			//Part 2: Check death
			if (cameraController.currentPlayer.playerObject.state.role == GameCore.Data.Role.Maniac)
			{
				if (maniacAlive == false)
				{
					this.PlayerDeadFinish();
				}
			}
			else
			{
				// A survivor left with no maniac standing wins.
				if (maniacAlive == false)
				{
					this.PlayerEscapedFinish();
				}
			}
		}

		// The C key hangs the survivor bots, in test builds only.
		if (!GameCore.Common.ActionManager.Instance.isReleaseVersion && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.C) == true)
		{
			GameCore.Server.Game.GameLogic.KillAllBots();
		}

		// Iterates a copy so entries can be removed during the loop; views marked destroyed are
		// dropped from the table.
		foreach (System.Collections.Generic.KeyValuePair<GameCore.Data.IMapObject, GameCore.UI.Map.DropView> dropPair in drops.ToList())
		{
			GameCore.UI.Map.DropView dropView = dropPair.Value;

			if (dropView == null)
				continue;

			if (dropView.destroyed == true)
			{
				drops.Remove(dropPair.Key);
			}
		}
	}
}
