// Stand-in for NGUI's NGUITools, NGUIDebug and Localization.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A new empty child of parent.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// An active copy of prefab under parent, keeping the prefab's local position, rotation and scale.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null)
			return null;
		GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
		if (parent != null)
			go.layer = parent.layer;
		go.SetActive(true);
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		return comp;
	}

	/// <summary>
	/// A random integer from min to max, both included.
	/// </summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max)
			return min;
		return Random.Range(min, max + 1);
	}

	/// <summary>
	/// The first camera found whose culling mask holds the layer; null if none does.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if ((cam.cullingMask & (1 << layer)) != 0)
				return cam;
		return null;
	}
}

/// <summary>
/// The on-screen log: host/ prints lines.
/// </summary>
public static class NGUIDebug
{
	public static List<string> lines = new List<string>();

	public static void Log(params object[] objs)
	{
		List<string> parts = new List<string>();
		if (objs != null)
		{
			foreach (object o in objs)
				parts.Add(o == null ? "null" : o.ToString());
		}
		lines.Add(string.Join(", ", parts));
	}

	public static void Clear()
	{
		lines.Clear();
	}
}

/// <summary>
/// No localization table ships: a key stands for itself.
/// </summary>
public static class Localization
{
	public static string Get(string key, bool warnIfMissing = true)
	{
		return key;
	}
}
