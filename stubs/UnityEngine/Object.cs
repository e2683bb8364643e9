// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
			set
			{
				if (this is Component c && c.gameObject != null) c.gameObject.name = value;
				else objectName = value;
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineLoop.DestroyNow(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) list.Add(g);
				foreach (var c in go.components)
				{
					if (c is T t && !c.destroyed) list.Add(t);
				}
			}
			return list.ToArray();
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent);
		}

		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}
	}

	/// <summary>
	/// Adds nothing to Object in this stub and has no CreateInstance, so instances come from new,
	/// which Unity allows only with a warning.
	/// </summary>
	public class ScriptableObject : Object
	{
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] Transform ownTransform;
		[NonSerialized] internal bool activeState = true;
		[NonSerialized] internal bool activeSent;
		[NonSerialized] internal string scene;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}

		internal GameObject(string name, bool activate)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			components.Add(ownTransform);
			scene = EngineLoop.loadingScene;
			EngineLoop.Register(this);
			if (activate) RefreshActive();
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeState; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (var t = ownTransform; t != null; t = t.parent)
				{
					if (!t.gameObject.activeState) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeState == value) return;
			activeState = value;
			RefreshActive();
		}

		// sends Awake/OnEnable/OnDisable to this subtree where its active state changed
		internal void RefreshActive()
		{
			if (destroyed) return;
			bool now = activeInHierarchy;
			if (now == activeSent) return;
			activeSent = now;
			foreach (var c in components.ToArray())
			{
				if (!(c is Behaviour b) || b.destroyed) continue;
				if (now) Wake(b);
				else
				{
					if (b.enabled && b.enableSent) b.Enable(false);
					if (b is MonoBehaviour mb) EngineLoop.StopCoroutines(mb);
				}
				if (activeSent != now) return;
			}
			foreach (var child in ownTransform.children.ToArray())
			{
				child.gameObject.RefreshActive();
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeSent && c is Behaviour b) Wake(b);
			return c;
		}

		// Awake once, then OnEnable if enabled: a behaviour on an object that has become active
		void Wake(Behaviour b)
		{
			if (b is MonoBehaviour mb && !mb.awoken)
			{
				mb.awoken = true;
				mb.Send("Awake");
			}
			if (b.enabled && activeSent && !b.destroyed) b.Enable(true);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.Register(mb);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
			{
				if (c is T t && !c.destroyed) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			foreach (var c in go.components)
			{
				if (c is T t && !c.destroyed) list.Add(t);
			}
			foreach (var child in go.transform.children)
			{
				if (includeInactive || child.gameObject.activeState) Collect(child.gameObject, includeInactive, list);
			}
		}

		/// <summary>
		/// A component with no method of that name is passed over silently here; Unity's
		/// SendMessage by default logs an error when no component receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed) mb.Send(methodName, value);
			}
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			// "/A/B" starts at a root object, "A/B" at any object named A
			bool fromRoot = name.StartsWith("/");
			var parts = (fromRoot ? name.Substring(1) : name).Split(new[] { '/' }, 2);
			foreach (var go in EngineLoop.AllGameObjects())
			{
				if ((fromRoot && go.transform.parent != null) || go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.AllGameObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner != null ? owner.transform : null; } }

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>(false);
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledState = true;
		[NonSerialized] internal bool enableSent;

		public bool enabled
		{
			get { return enabledState; }
			set
			{
				if (enabledState == value) return;
				enabledState = value;
				if (gameObject == null || !gameObject.activeSent || destroyed) return;
				if (this is MonoBehaviour mb && !mb.awoken) return;
				if (value != enableSent) Enable(value);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledState && gameObject != null && gameObject.activeInHierarchy; }
		}

		internal void Enable(bool on)
		{
			enableSent = on;
			if (this is MonoBehaviour mb) mb.Send(on ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public MonoBehaviour()
		{
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this);
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// the most derived method of that name, private ones included; with an argument one taking a parameter is preferred
		internal static MethodInfo FindMessage(Type type, string name, bool withArgument)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name, withArgument), out var found)) return found;
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int count = m.GetParameters().Length;
						if (m.Name != name || count > 1 || m.IsGenericMethodDefinition) continue;
						if (found == null || (count == 1) == withArgument) found = m;
					}
					if (found != null) break;
				}
				methods[(type, name, withArgument)] = found;
				return found;
			}
		}

		internal bool HasMessage(string name)
		{
			return FindMessage(GetType(), name, false) != null;
		}

		// calls a message by name, as Unity does: exceptions are logged and the loop goes on
		internal void Send(string name, object value = null)
		{
			var m = FindMessage(GetType(), name, value != null);
			if (m == null) return;
			try
			{
				var ps = m.GetParameters();
				object result;
				if (ps.Length == 0) result = m.Invoke(this, null);
				else result = m.Invoke(this, new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (result is IEnumerator e && gameObject != null && gameObject.activeInHierarchy) StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (ArgumentException ex)
			{
				Debug.LogException(ex);
			}
		}
	}
}
