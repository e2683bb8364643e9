// Stand-in for the Unity engine: Instantiate, a deep copy of an object tree and its scripts' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			}
			var t = root.transform;
			if (parent != null) t.SetParentRaw(parent);
			root.RefreshActive();
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false);
			go.activeState = source.activeState;
			go.tag = source.tag;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (copy is Behaviour b) b.enabledState = ((Behaviour)c).enabledState;
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
			{
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentRaw(go.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f, engineType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
		}

		static bool Serialized(FieldInfo f, bool engineType)
		{
			if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) return false;
			if (engineType) return true;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			// A list or array whose elements are themselves lists or arrays passes this check and
			// is copied, whereas Unity's serializer skips such nested collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || IsSerializable(t);
			// Generic game types other than List are never copied here, whereas Unity also
			// serializes fields whose type is a [Serializable] generic class.
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return IsSerializable(t);
		}

		static bool IsSerializable(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy, whereas Unity's serializer gives a null field
			// of a [Serializable] game class a new instance.
			if (value == null) return null;
			if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : value;
			if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			var vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(vt);
				foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (value is IDictionary dict)
			{
				var d = (IDictionary)Activator.CreateInstance(vt);
				foreach (DictionaryEntry e in dict) d[e.Key] = e.Value;
				return d;
			}
			if (depth > 7 || vt.Assembly == typeof(Object).Assembly) return value;
			// a [Serializable] class or struct of the game: copied by value, as Unity's serializer does
			object result = vt.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(vt);
			if (!vt.IsValueType)
			{
				var ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) result = ctor.Invoke(null);
			}
			for (var t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f, false)) continue;
					f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
				}
			}
			return result;
		}
	}
}
