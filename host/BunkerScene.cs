using GameCore.Common.Game;
using GameCore.Common.Game.Controller.AI.Actions;
using GameCore.Common.Game.Objects;
using GameCore.Data;
using GameCore.Data.Config;
using GameCore.Prefabs;
using GameCore.Tools.CameraFollow;
using GameCore.Tools.LightRendering;
using GameCore.Tools.Physic;
using GameCore.UI.Map;
using Pathfinding;
using UnityEngine;
using static Host.SceneTools;
using AiCommon = GameCore.Common.Game.Controller.AI.Actions.Common;
using AiManiac = GameCore.Common.Game.Controller.AI.Actions.Maniac;
using AiSurvivor = GameCore.Common.Game.Controller.AI.Actions.Survivor;

namespace Host
{
	/// <summary>
	/// The "Bunker" scene, loaded additively for a match by StateMachine.LoadGameScene, built in code: open ground of
	/// side x side units around the origin, walled round, art blank. /Map holds Level, LevelData (characters, states,
	/// AI actions, steps, drop view), the cameras, the spawn points with their objects and the A* grid.
	/// Everything is built asleep and woken at once, as Unity wakes a loaded scene.
	/// </summary>
	public static class BunkerScene
	{
		public const float side = 100f;

		/// <summary>
		/// LevelData values the scene would have set.
		/// </summary>
		const float deathTime = 30f;
		const float doorOpenTime = 0.5f;

		/// <summary>
		/// Character inspector values: survivors and the maniac (a little faster, so that he catches up).
		/// </summary>
		const float survivorSpeed = 4f;
		const float maniacSpeed = 4.4f;
		const float visionDistance = 20f;

		// the survivors start a step apart; the first generator and chest are close by, the rest lie on the way to the north exit
		static readonly Vector3[] survivorSpawns = { new Vector3(-41, 0, -40), new Vector3(-40, 0, -41), new Vector3(-39, 0, -40), new Vector3(-40, 0, -39) };
		static readonly Vector3 maniacSpawn = new Vector3(40, 0, 40);
		static readonly Vector3[] generatorSpots = { new Vector3(-40, 0, -31), new Vector3(-28, 0, -20), new Vector3(-20, 0, 10), new Vector3(-5, 0, 30), new Vector3(15, 0, -25) };
		static readonly Vector3[] chestSpots =
		{
			new Vector3(-43.5f, 0, -40), new Vector3(-15, 0, -35), new Vector3(-25, 0, -5), new Vector3(-10, 0, 20), new Vector3(0, 0, -20),
			new Vector3(12, 0, 6), new Vector3(20, 0, -40), new Vector3(25, 0, 20), new Vector3(35, 0, -15), new Vector3(10, 0, 40),
		};
		static readonly Vector3[] gallowsSpots = { new Vector3(0, 0, 20), new Vector3(20, 0, -10), new Vector3(-20, 0, -15), new Vector3(25, 0, 30) };
		static readonly Vector3[] doorSpots = { new Vector3(-10, 0, -30), new Vector3(10, 0, 25), new Vector3(-30, 0, -5), new Vector3(35, 0, -35) };

		public static void Build()
		{
			GameObject map = Root("Map");
			Level level = Add<Level>(map);

			// templates the code clones: asleep under an inactive holder, their clones wake where they are put
			GameObject prefabs = NewChild(map, "Prefabs");
			prefabs.SetActive(false);

			level.levelData = BuildLevelData(map, prefabs);
			level.container = NewChild(map, "Container").transform;

			BuildGround(map);
			BuildSpawns(map);
			level.cameraController = BuildCameras(map, level.levelData);

			// while the level is loaded its camera is the main one (the tap raycasts through Camera.main)
			GameObject ui = GameObject.Find("/UI Root/Camera");
			if (ui != null && ui.tag == "MainCamera")
			{
				ui.tag = "Untagged";
				Add<MainCameraHandback>(map).uiCamera = ui;
			}

			map.SetActive(true);
		}

		/// <summary>
		/// Gives the main-camera tag back to the interface camera when the level unloads.
		/// </summary>
		public class MainCameraHandback : MonoBehaviour
		{
			public GameObject uiCamera;

			void OnDestroy()
			{
				if (uiCamera != null)
					uiCamera.tag = "MainCamera";
			}
		}

		// ---- LevelData ----

		static LevelData BuildLevelData(GameObject map, GameObject prefabs)
		{
			LevelData data = Add<LevelData>(NewChild(map, "LevelData"));
			data.deathTime = deathTime;
			data.doorOpenTime = doorOpenTime;
			data.maniacAppear = 0f;

			// Characters.GetCharacter matches the GameObject name to the character id
			Characters characters = Add<Characters>(NewChild(data.gameObject, "Characters"));
			characters.survivors = new[]
			{
				Character(characters.gameObject, prefabs, "0", survivorSpeed),
				Character(characters.gameObject, prefabs, "1", survivorSpeed),
			};
			characters.maniacs = new[] { Character(characters.gameObject, prefabs, "100", maniacSpeed) };
			data.characters = characters;

			data.states = States(data.gameObject);
			data.aiActions = AiActions(data.gameObject);

			data.FollowPlayer = Add<FollowPlayerController>(NewChild(data.gameObject, "FollowPlayer"));

			Steps steps = Add<Steps>(NewChild(data.gameObject, "Steps"));
			steps.parent = NewChild(steps.gameObject, "Parent").transform;
			steps.step_green = Step(prefabs, "StepGreen");
			steps.step_red = Step(prefabs, "StepRed");
			data.steps = steps;

			// Level.DropItem puts the item's prefab under item and lights glow when the drop lands
			DropView drop = Add<DropView>(NewChild(prefabs, "Drop"));
			Put(drop, "glow", "Glow").SetActive(false);
			Put(drop, "item", "Item");
			data.drop = drop;
			return data;
		}

		/// <summary>
		/// A CharacterData named id, whose prefab carries the CharacterController and the
		/// AnimationController with its Animator on the avatar child.
		/// </summary>
		static CharacterData Character(GameObject list, GameObject prefabs, string id, float speed)
		{
			CharacterData data = Add<CharacterData>(NewChild(list, id));
			data.speed = speed;
			data.radius = 0.5f;
			data.visionDistance = visionDistance;

			GameObject prefab = NewChild(prefabs, "Character" + id);
			prefab.layer = LayerMask.NameToLayer("Characters");
			Add<CharacterController>(prefab);
			GameObject avatar = NewChild(prefab, "Avatar");
			avatar.layer = prefab.layer;
			Add<AnimationController>(prefab).animator = Add<Animator>(avatar);
			data.prefab = prefab;
			return data;
		}

		static GameObject Step(GameObject prefabs, string name)
		{
			GameObject step = NewChild(prefabs, name);
			Add<SpriteRenderer>(NewChild(step, "Sprite"));
			return step;
		}

		/// <summary>
		/// One StateConfig per PlayerState; the object's name is the modifier key PlayerObject reads
		/// ("adrenaline.speed", "wounded.duration"...). Adrenaline lasts duration seconds (DamageAction).
		/// </summary>
		static StatesList States(GameObject parent)
		{
			StatesList list = Add<StatesList>(NewChild(parent, "States"));
			State(list, "normal", PlayerState.Normal, 1f, 1f);
			State(list, "adrenaline", PlayerState.Adrenaline, 1.5f, 3f);
			State(list, "wounded", PlayerState.Wounded, 0.8f, 1f);
			State(list, "stunned", PlayerState.Stunned, 0f, 1f);
			State(list, "hanged", PlayerState.Hanged, 0f, 1f);
			State(list, "dead", PlayerState.Dead, 0f, 1f);
			State(list, "escaped", PlayerState.Escaped, 0f, 1f);
			return list;
		}

		static void State(StatesList list, string name, PlayerState state, float speed, float duration)
		{
			StateConfig config = Add<StateConfig>(NewChild(list.gameObject, name));
			config.state = state;
			config.speed = speed;
			config.duration = duration;
		}

		/// <summary>
		/// The AI action templates. The highest score wins; a running action gives way only to one with a
		/// higher score than its priority and a higher interruptibility, so urgent actions carry both high.
		/// </summary>
		static AIActions AiActions(GameObject parent)
		{
			AIActions actions = Add<AIActions>(NewChild(parent, "AIActions"));

			AIActionsList survivor = Add<AIActionsList>(NewChild(actions.gameObject, "Survivor"));
			AddAction<AiCommon.AIStunnedAction>(survivor, 100, 0, 100);
			AddAction<AiSurvivor.AIEscapeLevelAction>(survivor, 95, 0, 95);
			// a hurt bot that sees a teammate walks once (repathTime 0) to where the teammate stood and waits there,
			// before anything but the stun and the exit: a Heal fired at it while it still walks is dropped for good
			AddAction<AiSurvivor.AINeedHealAction>(survivor, 92, 0, 92);
			// the flight takes one flee path (repathTime 0) and ends where it stops: a new flee path every second
			// would never let it stop, so a bot would run from a maniac long gone
			AiSurvivor.AIEscapeAction flee = AddAction<AiSurvivor.AIEscapeAction>(survivor, 90, 5, 90);
			flee.distance = 10f;
			AiSurvivor.AIFindSafePlaceAction hide = AddAction<AiSurvivor.AIFindSafePlaceAction>(survivor, 70, 5, 70, 1f);
			hide.fearThreshold = 0.5f;
			hide.distance = 10f;
			AddAction<AiSurvivor.AIFreeAction>(survivor, 60, 5, 60);
			AddAction<AiSurvivor.AIHealSelfAction>(survivor, 55, 5, 55);
			AddAction<AiSurvivor.AIHealAction>(survivor, 50, 5, 50);
			AddAction<AiSurvivor.AICollectDrop>(survivor, 35, 5, 35, 1f);
			AddAction<AiSurvivor.AIRepairAction>(survivor, 30, 5, 30);
			AddAction<AiSurvivor.AIUnlockChestAction>(survivor, 25, 5, 25);
			// following a seen teammate is a pastime: exploring (which finds generators and chests) takes over
			AddAction<AiSurvivor.AIFollowAction>(survivor, 5, 0, 0, 1f);
			AddAction<AiCommon.AIExploreAction>(survivor, 10, 4, 1);
			actions.survivorActions = survivor;

			AIActionsList maniac = Add<AIActionsList>(NewChild(actions.gameObject, "Maniac"));
			AddAction<AiCommon.AIStunnedAction>(maniac, 100, 0, 100);
			AddAction<AiManiac.AIPursuitAction>(maniac, 80, 5, 80, 0.5f);
			AddAction<AiManiac.AIDestroyGeneratorAction>(maniac, 50, 5, 50);
			AddAction<AiCommon.AICheckTargetAction>(maniac, 40, 5, 40, 1f);
			AddAction<AiManiac.AICheckGeneratorAction>(maniac, 30, 5, 30);
			AddAction<AiManiac.AIDestroyDoorAction>(maniac, 20, 5, 20);
			AddAction<AiCommon.AIExploreAction>(maniac, 10, 4, 1);
			actions.maniacActions = maniac;
			return actions;
		}

		static T AddAction<T>(AIActionsList list, int priority, int dispersion, int interruptibility, float repathTime = 0f) where T : AIBaseAction
		{
			T action = Add<T>(NewChild(list.gameObject, typeof(T).Name));
			action.priority = priority;
			action.priorityDispersion = dispersion;
			action.interruptibility = interruptibility;
			action.chance = 1f;
			AiCommon.AIMoveAction move = action as AiCommon.AIMoveAction;
			if (move != null)
				move.repathTime = repathTime;
			return action;
		}

		// ---- ground, graph, cameras ----

		static void BuildGround(GameObject map)
		{
			GameObject ground = NewChild(map, "Floor");
			ground.layer = LayerMask.NameToLayer("Floor");
			ground.transform.position = new Vector3(0f, -0.1f, 0f);
			Add<BoxCollider>(ground).size = new Vector3(side, 0.2f, side);
			Add<MeshRenderer>(ground);

			// the level is walled all round
			GameObject walls = NewChild(map, "Walls");
			for (int i = 0; i < 4; i++)
			{
				Quaternion rotation = Quaternion.Euler(0f, 90f * i, 0f);
				Wall(walls, "Wall" + i, rotation * new Vector3(0f, 0f, side * 0.5f + 0.25f), rotation, side + 1f);
			}

			// one walkable node per unit over the ground (AIMemory reads graphs[0] as a GridGraph)
			GridGraph grid = new GridGraph();
			grid.center = Vector3.zero;
			grid.width = (int) side;
			grid.depth = (int) side;
			grid.nodeSize = 1f;
			Add<AstarPath>(NewChild(map, "AstarPath")).graphs = new NavGraph[] { grid };
		}

		/// <summary>
		/// CameraController: the dynamic camera copies the old, third- or first-person camera and moves
		/// under its container; the minimap camera copies one of its samples likewise.
		/// </summary>
		static CameraController BuildCameras(GameObject map, LevelData data)
		{
			GameObject root = NewChild(map, "CameraController");
			CameraController cameras = Add<CameraController>(root);
			cameras.players = new System.Collections.Generic.List<CharController>();

			cameras.oldContainer = Add<SmoothFollow>(NewChild(root, "OldContainer"));
			cameras.newContainer = Add<SmoothFollow>(NewChild(root, "NewContainer"));
			cameras.oldCamera = MakeCamera(cameras.oldContainer.gameObject, "OldCamera", new Vector3(0f, 45f, -12f), 75f);
			cameras.thirdPersonCamera = MakeCamera(cameras.newContainer.gameObject, "ThirdPersonCamera", new Vector3(0f, 45f, -20f), 65f);
			cameras.firstPersonCamera = MakeCamera(cameras.newContainer.gameObject, "FirstPersonCamera", new Vector3(0f, 1.7f, 0f), 10f);
			cameras.dynamicCamera = MakeCamera(cameras.oldContainer.gameObject, "DynamicCamera", new Vector3(0f, 45f, -12f), 75f);
			cameras.dynamicCamera.gameObject.tag = "MainCamera";

			GameObject minimap = NewChild(root, "Minimap");
			cameras.minimapCameraSampleOld = MakeCamera(NewChild(minimap, "OldSample"), "Camera", new Vector3(0f, 100f, 0f), 90f);
			cameras.minimapCameraSample = MakeCamera(NewChild(minimap, "Sample"), "Camera", new Vector3(0f, 100f, 0f), 90f);
			cameras.minimapCamera = MakeCamera(minimap, "MinimapCamera", new Vector3(0f, 100f, 0f), 90f);
			Add<CameraLightRenderer>(cameras.minimapCamera.gameObject).shader = (Shader) Placeholder(typeof(Shader), "MinimapLight");

			// the flashlight goes along with the followed player, the point light above the old view
			cameras.flashlight = Add<Light>(NewChild(data.FollowPlayer.gameObject, "Flashlight"));
			cameras.pointlight = Add<Light>(NewChild(cameras.oldContainer.gameObject, "PointLight"));
			cameras.pointlight.transform.localPosition = new Vector3(0f, 10f, 0f);
			return cameras;
		}

		static Camera MakeCamera(GameObject parent, string name, Vector3 localPosition, float pitch)
		{
			GameObject go = NewChild(parent, name);
			go.transform.localPosition = localPosition;
			go.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
			return Add<Camera>(go);
		}

		// ---- spawn points and their objects ----

		static void BuildSpawns(GameObject map)
		{
			GameObject spawns = NewChild(map, "SpawnPoints");

			GameObject survivors = NewChild(spawns, "Survivors");
			for (int i = 0; i < survivorSpawns.Length; i++)
				Spot(survivors, "Survivor" + i, SpawnType.Survivor, survivorSpawns[i]);
			Spot(NewChild(spawns, "Maniacs"), "Maniac", SpawnType.Maniac, maniacSpawn).transform.rotation = Quaternion.Euler(0f, 225f, 0f);

			GameObject gallows = NewChild(spawns, "Gallows");
			for (int i = 0; i < gallowsSpots.Length; i++)
				Spot(gallows, "Gallows" + i, SpawnType.Gallows, gallowsSpots[i]);

			GameObject generators = NewChild(spawns, "Generators");
			for (int i = 0; i < generatorSpots.Length; i++)
				Generator(generators, i, generatorSpots[i]);

			GameObject chests = NewChild(spawns, "Chests");
			for (int i = 0; i < chestSpots.Length; i++)
				Chest(chests, i, chestSpots[i]);

			GameObject doors = NewChild(spawns, "Doors");
			for (int i = 0; i < doorSpots.Length; i++)
				Door(doors, i, doorSpots[i]);

			// two gates near the edges, each in a wall across the level with its exit just beyond: one escapes only through the gate
			GameObject gates = NewChild(spawns, "Gates");
			GameObject exits = NewChild(spawns, "Exits");
			float edge = side * 0.5f;
			Gate(gates, exits, 0, new Vector3(-25f, 0f, edge - 9f), 0f);
			Gate(gates, exits, 1, new Vector3(edge - 9f, 0f, -25f), 90f);
		}

		static GameObject Spot(GameObject parent, string name, SpawnType type, Vector3 position)
		{
			GameObject go = NewChild(parent, name);
			go.transform.position = position;
			Add<SpawnPoint>(go).type = type;
			return go;
		}

		static BoxCollider Box(GameObject go, Vector3 size, string layer)
		{
			go.layer = LayerMask.NameToLayer(layer);
			BoxCollider box = Add<BoxCollider>(go);
			box.size = size;
			return box;
		}

		static void Anchors(GameObject parent, float distance, bool twoSides)
		{
			Add<AnchorPoint>(NewChild(parent, "Anchor0")).transform.localPosition = new Vector3(0f, 0f, distance);
			Add<AnchorPoint>(NewChild(parent, "Anchor1")).transform.localPosition = new Vector3(0f, 0f, -distance);
			if (twoSides)
				return;
			Add<AnchorPoint>(NewChild(parent, "Anchor2")).transform.localPosition = new Vector3(distance, 0f, 0f);
			Add<AnchorPoint>(NewChild(parent, "Anchor3")).transform.localPosition = new Vector3(-distance, 0f, 0f);
		}

		static void Generator(GameObject parent, int index, Vector3 position)
		{
			GameObject go = Spot(parent, "Generator" + index, SpawnType.Generator, position);
			GeneratorController generator = Add<GeneratorController>(go);
			generator.collider = Box(go, new Vector3(1.5f, 1.5f, 1.5f), "Objects");
			Anchors(go, 1.5f, false);
		}

		static void Chest(GameObject parent, int index, Vector3 position)
		{
			GameObject go = Spot(parent, "Chest" + index, SpawnType.Chest, position);
			// the chest's item drops 1.5 units in front of it (SpawnPoint.randomPoint)
			SpawnPoint spawn = go.GetComponent<SpawnPoint>();
			spawn.direction = 90f;
			spawn.angleRange = 60f;
			spawn.distance = 1.5f;
			ChestController chest = Add<ChestController>(go);
			chest.collider = Box(go, new Vector3(1.2f, 1f, 0.8f), "Objects");
			GameObject lid = NewChild(go, "Lid");
			lid.transform.localPosition = new Vector3(0f, 1f, -0.4f);
			TweenRotation tween = Add<TweenRotation>(lid);
			tween.to = new Vector3(-100f, 0f, 0f);
			tween.duration = 0.5f;
			tween.enabled = false;
			chest.tween = tween;
		}

		/// <summary>
		/// A door: its leaf (collider, opening tween) swings open when a survivor comes near; its
		/// SpawnPoint is a child, and anchors stand on both sides.
		/// </summary>
		static void Door(GameObject parent, int index, Vector3 position)
		{
			GameObject go = NewChild(parent, "Door" + index);
			go.transform.position = position;
			DoorController door = Add<DoorController>(go);
			GameObject leaf = NewChild(go, "Leaf");
			leaf.transform.localPosition = Vector3.zero;
			Box(leaf, new Vector3(2f, 3f, 0.2f), "Doors");
			TweenRotation tween = Add<TweenRotation>(leaf);
			tween.to = new Vector3(0f, 90f, 0f);
			tween.enabled = false;
			door.openTween = tween;
			Spot(go, "Spawn", SpawnType.Door, position);
			Anchors(go, 1.5f, true);
		}

		/// <summary>
		/// A wall along the rotation's x axis, centred at position: length long, 4 high, 0.5 thick.
		/// </summary>
		static void Wall(GameObject parent, string name, Vector3 position, Quaternion rotation, float length)
		{
			GameObject wall = NewChild(parent, name);
			wall.transform.position = position;
			wall.transform.rotation = rotation;
			Box(wall, new Vector3(length, 4f, 0.5f), "Walls");
		}

		/// <summary>
		/// A gate (rotated by yaw), the wall on both sides of it out past the level's edge and, 7 units beyond it,
		/// the exit tagged "Exit" (EscapeAction: within 5 units).
		/// </summary>
		static void Gate(GameObject gates, GameObject exits, int index, Vector3 position, float yaw)
		{
			Quaternion rotation = Quaternion.Euler(0f, yaw, 0f);
			GameObject go = Spot(gates, "Gate" + index, SpawnType.Gate, position);
			go.transform.rotation = rotation;
			GateController gate = Add<GateController>(go);
			gate.collider = Box(go, new Vector3(6f, 4f, 0.5f), "Walls");
			Wall(gates, "Gate" + index + "WallLeft", position + rotation * new Vector3(-3f - side * 0.5f, 0f, 0f), rotation, side);
			Wall(gates, "Gate" + index + "WallRight", position + rotation * new Vector3(3f + side * 0.5f, 0f, 0f), rotation, side);
			gate.animator = Add<Animator>(NewChild(go, "Leaves"));
			gate.duration = 10f;

			GameObject exit = Spot(exits, "Exit" + index, SpawnType.Exit, position + rotation * new Vector3(0f, 0f, 7f));
			exit.transform.rotation = rotation;
			exit.tag = "Exit";
			Box(exit, new Vector3(6f, 4f, 1f), "Default");
		}
	}
}
