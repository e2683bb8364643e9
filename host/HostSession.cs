using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GameCore.UI.Common;
using GameCore.UI.Map;
using Galvaro.Tools;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// One run of the game: builds the main scene, drives the player loop and answers typed commands
	/// (click, press, drag, slide, key, stick, tap, wait, show, quit). The program and the tests go through it alike.
	/// </summary>
	public class HostSession
	{
		/// <summary>
		/// Frames run after each command so the game reacts to it.
		/// </summary>
		const int framesPerCommand = 3;

		/// <summary>
		/// Longest start-up: frames run until the menu music plays (the audio manifests load over frames).
		/// </summary>
		const float startSeconds = 30f;

		public bool finished { get; private set; }

		/// <summary>
		/// The finger NGUI events come from (UICamera.currentTouchID), as on the phone.
		/// </summary>
		const int finger = 0;

		public void Start()
		{
			EngineLoop.Reset();
			EngineLoop.RegisterScene("Bunker", BunkerScene.Build);
			MainScene.Build();
			float end = Time.time + startSeconds;
			EngineLoop.Frame();
			while (Time.time < end && !EngineLoop.quitRequested && PlayingClips().Count == 0)
				EngineLoop.Frame();
		}

		/// <summary>
		/// Runs one command line; returns what it prints (empty for most commands).
		/// </summary>
		public string Run(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				return "";
			if (finished)
				return "finished\n";
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string args = space < 0 ? "" : line.Substring(space + 1).Trim();
			string answer;
			try
			{
				answer = Execute(command.ToLowerInvariant(), args);
			}
			catch (UsageException ex)
			{
				answer = ex.Message + "\n";
			}
			catch (Exception ex)
			{
				answer = "error " + command + ": " + ex.Message + "\n";
			}
			if (EngineLoop.quitRequested && !finished)
			{
				finished = true;
				answer += "application quit\n";
			}
			return answer;
		}

		string Execute(string command, string args)
		{
			switch (command)
			{
				case "click":
				{
					GameObject go = Resolve(args);
					UICamera.Notify(go, "OnPress", true, finger);
					UICamera.Notify(go, "OnPress", false, finger);
					UICamera.Notify(go, "OnClick", null, finger);
					Frames(framesPerCommand);
					return "";
				}
				case "press":
				{
					string[] parts = SplitLast(args, "press PATH SECONDS");
					GameObject go = Resolve(parts[0]);
					float seconds = Number(parts[1]);
					Vector2 point = ScreenPoint(go.transform);
					Input.FeedTouch(finger, point);
					UICamera.Notify(go, "OnPress", true, finger);
					EngineLoop.Run(seconds);
					// what the screen shows while the finger is still down
					string held = Show();
					UICamera.Notify(go, "OnPress", false, finger);
					Input.ReleaseTouch(finger);
					Frames(framesPerCommand);
					return held;
				}
				case "drag":
				{
					// drag PATH ONTO-PATH [SECONDS]: a long press of SECONDS before the drag
					float hold;
					int last = args.LastIndexOf(' ');
					if (last > 0 && float.TryParse(args.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out hold))
						args = args.Substring(0, last).Trim();
					else
						hold = 0f;
					string[] paths = SplitPaths(args);
					GameObject from = Resolve(paths[0]);
					GameObject onto = Resolve(paths[1]);
					Drag(from, onto, hold);
					Frames(framesPerCommand);
					return "";
				}
				case "key":
				{
					KeyCode key;
					if (!Enum.TryParse(args, true, out key))
						throw new UsageException("unknown key " + args);
					Input.FeedKeyDown(key);
					Frames(framesPerCommand);
					return "";
				}
				case "stick":
				{
					Vector2 push = Pair(args, "stick X Y");
					Stick(push.x, push.y);
					Frames(framesPerCommand);
					return "";
				}
				case "tap":
				{
					Vector2 point = Pair(args, "tap X Y");
					Input.FeedTouch(finger, point);
					Input.FeedMouse(point, true);
					Frames(framesPerCommand);
					Input.ReleaseTouch(finger);
					Input.FeedMouse(point, false);
					Frames(framesPerCommand);
					return "";
				}
				case "slide":
				{
					// a finger moving the slider's thumb to VALUE (0..1)
					string[] parts = SplitLast(args, "slide PATH VALUE");
					UISlider slider = Resolve(parts[0]).GetComponent<UISlider>();
					if (slider == null)
						throw new UsageException("no slider " + parts[0]);
					slider.value = Number(parts[1]);
					Frames(framesPerCommand);
					return "";
				}
				case "wait":
					EngineLoop.Run(Number(args));
					return "";
				case "show":
					return Show();
				case "quit":
					finished = true;
					return "";
				default:
					throw new UsageException("unknown command " + command + " (click, press, drag, slide, key, stick, tap, wait, show, quit)");
			}
		}

		void Frames(int count)
		{
			for (int i = 0; i < count && !EngineLoop.quitRequested; i++)
				EngineLoop.Frame();
		}

		/// <summary>
		/// A drag as NGUI delivers it; the dragged widget is carried onto the target's position before it is let go.
		/// </summary>
		void Drag(GameObject from, GameObject onto, float hold)
		{
			UIDragObject drag = from.GetComponent<UIDragObject>();
			Transform moved = drag != null && drag.target != null ? drag.target : from.transform;
			Vector3 delta = onto.transform.position - moved.position;
			UICamera.Notify(from, "OnPress", true, finger);
			if (hold > 0f)
				EngineLoop.Run(hold);
			UICamera.Notify(from, "OnDragStart", null, finger);
			EngineLoop.Frame();
			UICamera.Notify(from, "OnDrag", new Vector2(delta.x, delta.y), finger);
			// a switched-off UIDragObject leaves its target where it is
			if (drag == null || drag.enabled)
				moved.position = onto.transform.position;
			EngineLoop.Frame();
			UICamera.Notify(from, "OnDragEnd", null, finger);
			UICamera.Notify(from, "OnPress", false, finger);
			UICamera.Notify(onto, "OnDrop", from, finger);
		}

		/// <summary>
		/// The on-screen joystick of the map: pressed and pushed by (x, y) of its radius; 0 0 lets it go.
		/// </summary>
		void Stick(float x, float y)
		{
			UIJoyStick stick = null;
			foreach (UIJoyStick s in UnityEngine.Object.FindObjectsOfType<UIJoyStick>())
			{
				if (s.isActiveAndEnabled)
					stick = s;
			}
			if (stick == null)
				throw new UsageException("no joystick on screen");
			if (x == 0f && y == 0f)
			{
				UICamera.Notify(stick.gameObject, "OnPress", false, finger);
				return;
			}
			float radius = stick.radius;
			UICamera.Notify(stick.gameObject, "OnPress", true, finger);
			UICamera.Notify(stick.gameObject, "OnDrag", new Vector2(x * radius, y * radius), finger);
		}

		/// <summary>
		/// Where a widget is on the screen, in pixels (the inverse of GalvaroComonTool.GetTouchPosition).
		/// </summary>
		static Vector2 ScreenPoint(Transform widget)
		{
			Camera camera = Camera.main;
			Vector3 ui = camera != null ? GalvaroComonTool.GetRelativeLocalPosition(widget, camera.transform) : widget.position;
			float height = GalvaroComonTool.screenHeight;
			float width = GalvaroComonTool.screenWidth;
			return new Vector2((ui.x / width + 0.5f) * Screen.width, (ui.y / height + 0.5f) * Screen.height);
		}

		// ---- show ----

		/// <summary>
		/// What the screen and the speaker give: the active panels, the visible labels, NGUIDebug's lines and the clips playing.
		/// </summary>
		public string Show()
		{
			StringBuilder sb = new StringBuilder();
			GameObject camera = GameObject.Find("/UI Root/Camera");
			if (camera != null)
			{
				for (int i = 0; i < camera.transform.childCount; i++)
				{
					GameObject panel = camera.transform.GetChild(i).gameObject;
					if (panel.activeSelf && panel.GetComponent<UIRootNode>() != null)
						sb.Append("panel ").Append(panel.name).Append('\n');
				}
			}
			foreach (Transform t in Everything())
			{
				UILabel label = t.GetComponent<UILabel>();
				if (label == null || !label.enabled || !t.gameObject.activeInHierarchy || string.IsNullOrEmpty(label.text) || Alpha(t) < 0.01f)
					continue;
				sb.Append("label ").Append(SceneTools.PathOf(t)).Append(": ").Append(OneLine(label.text)).Append('\n');
			}
			// sliders, by where their thumb stands (0..1)
			foreach (Transform t in Everything())
			{
				UISlider slider = t.GetComponent<UISlider>();
				if (slider != null && t.gameObject.activeInHierarchy)
					sb.Append("slider ").Append(SceneTools.PathOf(t)).Append(": ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append('\n');
			}
			// buttons known by their icon (the map's ability and item buttons)
			foreach (Transform t in Everything())
			{
				UIButton button = t.GetComponent<UIButton>();
				if (button != null && button.normalSprite2D != null && t.gameObject.activeInHierarchy)
					sb.Append("button ").Append(IndexedPath(t)).Append(": ").Append(button.normalSprite2D.name).Append('\n');
			}
			// the generators and chests on the level
			foreach (GameCore.Data.MapObjects.Generator g in GameCore.Server.Game.GameLogic.generators)
				sb.Append("generator ").Append(Place(g.spawnPoint)).Append(": ").Append((int)(g.repairProgress.value * 100f)).Append("%\n");
			foreach (GameCore.Data.MapObjects.Chest c in GameCore.Server.Game.GameLogic.chests)
				sb.Append("chest ").Append(Place(c.spawnPoint)).Append(": ").Append(c.opened ? "open" : "closed").Append('\n');
			// the characters on the level, as the camera shows them
			foreach (GameCore.Common.Game.CharController c in UnityEngine.Object.FindObjectsOfType<GameCore.Common.Game.CharController>())
			{
				if (c.playerObject == null || !c.gameObject.activeInHierarchy)
					continue;
				sb.Append("character ").Append(c.state.username).Append(" (").Append(c.state.role).Append("): ").Append(c.state.state.value)
					.Append(" at ").Append(Place(c)).Append('\n');
			}
			// the view of the level the screen shows: where the main camera stands (the old view, or the new ones)
			if (GameObject.Find("/Map") != null && Camera.main != null && Camera.main.transform.parent != null)
				sb.Append("view ").Append(Camera.main.transform.parent.name).Append('\n');
			foreach (string line in NGUIDebug.lines)
				sb.Append("debug ").Append(OneLine(line)).Append('\n');
			foreach (string clip in PlayingClips())
				sb.Append("sound ").Append(clip).Append('\n');
			return sb.ToString();
		}

		static string Place(Component c)
		{
			if (c == null)
				return "?";
			Vector3 at = c.transform.position;
			return at.x.ToString("0.0", CultureInfo.InvariantCulture) + " " + at.z.ToString("0.0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The path of t as click takes it, with "[i]" where same-named siblings come before.
		/// </summary>
		static string IndexedPath(Transform t)
		{
			string path = "";
			for (Transform p = t; p != null; p = p.parent)
			{
				int index = 0;
				if (p.parent != null)
				{
					for (int i = 0; i < p.parent.childCount && p.parent.GetChild(i) != p; i++)
					{
						if (p.parent.GetChild(i).name == p.name)
							index++;
					}
				}
				path = "/" + p.name + (index > 0 ? "[" + index + "]" : "") + path;
			}
			return path;
		}

		/// <summary>
		/// The alpha a widget is drawn with: NGUI multiplies its own by those of the widgets and panels above it.
		/// </summary>
		static float Alpha(Transform t)
		{
			float alpha = 1f;
			for (; t != null; t = t.parent)
			{
				UIRect rect = t.GetComponent<UIRect>();
				if (rect != null)
					alpha *= rect.alpha;
			}
			return alpha;
		}

		static string OneLine(string text)
		{
			return text.Replace("\r", "").Replace("\n", "\\n");
		}

		static List<string> PlayingClips()
		{
			List<string> clips = new List<string>();
			foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			{
				if (source.isPlaying && source.clip != null)
					clips.Add(source.clip.name + (source.loop ? " (loop)" : ""));
			}
			return clips;
		}

		/// <summary>
		/// The root objects, in the order they were made.
		/// </summary>
		static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.parent == null && !roots.Contains(t.gameObject))
					roots.Add(t.gameObject);
			}
			return roots;
		}

		/// <summary>
		/// Every object, root by root, each depth first.
		/// </summary>
		static IEnumerable<Transform> Everything()
		{
			foreach (GameObject root in Roots())
			{
				foreach (Transform t in SceneTools.Walk(root.transform))
					yield return t;
			}
		}

		// ---- paths ----

		/// <summary>
		/// A GameObject path as GameObject.Find takes it ("/UI Root/Camera/UIMainMenu/exitButton"), or a path
		/// inside an active panel ("exitButton"). "NAME[i]" is the i-th (from 0) of same-named siblings.
		/// </summary>
		GameObject Resolve(string path)
		{
			path = path.Trim().Trim('"');
			List<Transform> places = new List<Transform>();
			if (path.StartsWith("/"))
			{
				places.Add(null);
			}
			else
			{
				GameObject camera = GameObject.Find("/UI Root/Camera");
				if (camera != null)
				{
					for (int i = 0; i < camera.transform.childCount; i++)
						places.Add(camera.transform.GetChild(i));
				}
				places.AddRange(Roots().ConvertAll(go => go.transform));
			}
			foreach (Transform place in places)
			{
				if (place != null && !place.gameObject.activeInHierarchy)
					continue;
				Transform t = Walk(place, path.TrimStart('/'));
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			throw new UsageException("no object " + path);
		}

		static Transform Walk(Transform from, string path)
		{
			Transform current = from;
			string[] parts = path.Split('/');
			for (int p = 0; p < parts.Length; p++)
			{
				string part = parts[p];
				string name = part;
				int index = 0;
				int open = part.LastIndexOf('[');
				bool indexed = open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index);
				if (indexed)
					name = part.Substring(0, open);
				else
					index = 0;
				List<Transform> children = new List<Transform>();
				if (current == null)
					children = Roots().ConvertAll(go => go.transform);
				else
				{
					for (int i = 0; i < current.childCount; i++)
						children.Add(current.GetChild(i));
				}
				List<Transform> named = children.FindAll(child => child.name == name);
				if (index >= named.Count)
					return null;
				// without an index, the first of same-named siblings through which the path reaches an active object
				if (!indexed && named.Count > 1)
				{
					string rest = string.Join("/", parts, p + 1, parts.Length - p - 1);
					foreach (Transform candidate in named)
					{
						Transform end = rest.Length > 0 ? Walk(candidate, rest) : candidate;
						if (end != null && end.gameObject.activeInHierarchy)
							return end;
					}
				}
				current = named[index];
			}
			return current;
		}

		static string[] SplitLast(string args, string usage)
		{
			int space = args.LastIndexOf(' ');
			if (space < 0)
				throw new UsageException("usage: " + usage);
			return new[] { args.Substring(0, space).Trim(), args.Substring(space + 1).Trim() };
		}

		/// <summary>
		/// Two paths: quoted, or split where the second absolute path begins, or at the first space.
		/// </summary>
		static string[] SplitPaths(string args)
		{
			if (args.StartsWith("\""))
			{
				int close = args.IndexOf('"', 1);
				if (close > 0)
					return new[] { args.Substring(1, close - 1), args.Substring(close + 1).Trim() };
			}
			int at = args.IndexOf(" /", StringComparison.Ordinal);
			if (at < 0)
				at = args.IndexOf(' ');
			if (at < 0)
				throw new UsageException("usage: drag PATH ONTO-PATH");
			return new[] { args.Substring(0, at).Trim(), args.Substring(at + 1).Trim() };
		}

		/// <summary>
		/// Two numbers "X Y".
		/// </summary>
		static Vector2 Pair(string args, string usage)
		{
			string[] parts = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 2)
				throw new UsageException("usage: " + usage);
			return new Vector2(Number(parts[0]), Number(parts[1]));
		}

		static float Number(string text)
		{
			float value;
			if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				throw new UsageException("not a number: " + text);
			return value;
		}

		class UsageException : Exception
		{
			public UsageException(string message) : base(message)
			{
			}
		}
	}
}
