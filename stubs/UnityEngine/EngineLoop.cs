// Stand-in for the Unity engine: the player loop host/ drives one frame at a time, with a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float frameTime = 1f / 30f;
		public static bool quitRequested;

		internal static string loadingScene;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(AsyncOperation op, string scene, bool load)> sceneOps = new List<(AsyncOperation, string, bool)>();
		static float fixedAccumulator;

		class InvokeCall
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Register(MonoBehaviour mb)
		{
			behaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			return objects.ToArray().Where(go => !go.destroyed);
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - frameTime * 0.5f;
			while (Time.realtimeSinceStartup < end && !quitRequested) Frame();
		}

		public static void Frame()
		{
			float dt = frameTime;
			Time.time += dt;
			// Both clocks advance by frameTime each frame here, whereas Unity's
			// realtimeSinceStartup follows the wall clock.
			Time.realtimeSinceStartup += frameTime;
			Time.deltaTime = dt;
			Time.smoothDeltaTime += (dt - Time.smoothDeltaTime) * 0.2f;

			RunSceneOps();
			RunStarts();

			fixedAccumulator += dt;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				// Only deltaTime switches to the fixed step during FixedUpdate; Time.time keeps
				// the frame's value, whereas Unity returns fixedTime there.
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachActive("FixedUpdate");
				ResumeCoroutines(Wait.FixedUpdate);
				Time.deltaTime = dt;
			}

			ForEachActive("Update");
			RunInvokes();
			ResumeCoroutines(Wait.Frame);
			ForEachActive("LateUpdate");
			ResumeCoroutines(Wait.EndOfFrame);
			RunDestroys();
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			sceneOps.Clear();
			loadingScene = null;
			quitRequested = false;
			fixedAccumulator = 0f;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Drop();
			Random.Reset();
		}

		// ---- messages ----

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var pending = behaviours.Where(b => !b.started && !b.destroyed && b.awoken && b.isActiveAndEnabled).ToArray();
				if (pending.Length == 0) return;
				foreach (var b in pending)
				{
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = true;
					b.Send("Start");
				}
			}
		}

		static void ForEachActive(string message)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (!b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				if (!b.HasMessage(message)) continue;
				b.Send(message);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new InvokeCall { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour target)
		{
			invokes.RemoveAll(i => i.target == (object)target);
		}

		static void RunInvokes()
		{
			foreach (var call in invokes.Where(i => i.time <= Time.time + 1e-5f).OrderBy(i => i.time).ToArray())
			{
				if (!invokes.Remove(call)) continue;
				if (call.target.destroyed) continue;
				call.target.Send(call.method);
			}
		}

		// ---- coroutines ----

		internal enum Wait
		{
			Frame,
			FixedUpdate,
			EndOfFrame
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToArray()) co.Stop();
		}

		internal static void Finished(Coroutine co)
		{
			coroutines.Remove(co);
		}

		static void ResumeCoroutines(Wait phase)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.Stop();
					continue;
				}
				if (co.Ready(phase)) co.Step();
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroys.Add((obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			var due = destroys.Where(d => d.time <= Time.time + 1e-5f).ToArray();
			destroys.RemoveAll(d => d.time <= Time.time + 1e-5f);
			foreach (var d in due)
			{
				if (!d.obj.destroyed) DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) DestroyObject(go);
			else if (obj is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
			else if (obj is Component c) DestroyComponent(c, true);
			else obj.destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			// OnDisable then OnDestroy, children after their parent
			var all = new List<GameObject>();
			Gather(go, all);
			foreach (var g in all)
			{
				if (!g.activeSent) continue;
				g.activeSent = false;
				foreach (var c in g.components.ToArray())
				{
					if (c is Behaviour b && b.enableSent && !b.destroyed) b.Enable(false);
				}
			}
			foreach (var g in all)
			{
				foreach (var c in g.components.ToArray()) DestroyComponent(c, false);
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.SetParentRaw(null);
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go.transform.children.ToArray()) Gather(child.gameObject, all);
		}

		static void DestroyComponent(Component c, bool detach)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.enableSent) b.Enable(false);
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb);
				CancelInvoke(mb);
				if (mb.awoken) mb.Send("OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			if (detach) c.gameObject.components.Remove(c);
		}

		// ---- scenes ----

		internal static AsyncOperation LoadScene(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
				return null;
			}
			sceneOps.Add((op, name, true));
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in objects.ToArray())
				{
					if (!go.destroyed && go.transform.parent == null) QueueDestroy(go, 0f);
				}
			}
			return op;
		}

		internal static AsyncOperation UnloadScene(string name)
		{
			var op = new AsyncOperation();
			sceneOps.Add((op, name, false));
			return op;
		}

		static void RunSceneOps()
		{
			var ops = sceneOps.ToArray();
			sceneOps.Clear();
			foreach (var (op, name, load) in ops)
			{
				if (load)
				{
					string before = loadingScene;
					loadingScene = name;
					try
					{
						scenes[name]();
					}
					catch (Exception ex)
					{
						Debug.LogException(ex);
					}
					finally
					{
						loadingScene = before;
					}
				}
				else
				{
					foreach (var go in objects.ToArray())
					{
						if (!go.destroyed && go.scene == name && go.transform.parent == null) DestroyNow(go);
					}
				}
				op.isDone = true;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = EngineLoop.frameTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float smoothDeltaTime { get; internal set; } = EngineLoop.frameTime;

		internal static void Reset()
		{
			deltaTime = EngineLoop.frameTime;
			fixedDeltaTime = 0.02f;
			time = 0f;
			realtimeSinceStartup = 0f;
			smoothDeltaTime = EngineLoop.frameTime;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		EngineLoop.Wait phase;
		float resumeAt;
		Func<bool> until;
		readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			stack.Clear();
			waiters.Clear();
			EngineLoop.Finished(this);
		}

		// ran to its end: whoever yielded this coroutine goes on at once, as in Unity
		void Finish()
		{
			var resume = waiters.ToArray();
			Stop();
			foreach (var w in resume)
			{
				if (!w.done && !w.owner.destroyed && w.owner.gameObject.activeInHierarchy) w.Step();
			}
		}

		internal bool Ready(EngineLoop.Wait now)
		{
			if (phase != now) return false;
			if (until != null && !until()) return false;
			if (Time.time + 1e-5f < resumeAt) return false;
			return true;
		}

		internal void Step()
		{
			until = null;
			resumeAt = 0f;
			phase = EngineLoop.Wait.Frame;
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Stop();
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				switch (top.Current)
				{
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					case WaitForSeconds w:
						resumeAt = Time.time + w.seconds;
						return;
					case WaitForFixedUpdate _:
						phase = EngineLoop.Wait.FixedUpdate;
						return;
					case WaitForEndOfFrame _:
						phase = EngineLoop.Wait.EndOfFrame;
						return;
					case Coroutine other:
						if (other.done) continue;
						other.waiters.Add(this);
						until = () => false;
						return;
					case AsyncOperation op:
						until = () => op.isDone;
						return;
					case WWW www:
						until = () => www.isDone;
						return;
					default:
						return;
				}
			}
		}
	}
}
