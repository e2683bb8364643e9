// Stand-in for the Unity engine: Application, PlayerPrefs (a file), Resources (src/Resources), scenes, Debug, device info.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Russian = 30
	}

	public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always LinuxPlayer here, on any host, whereas Unity reports the platform the player runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Always Russian in this stub, whereas Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Russian; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "GameCore");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			// Only sets the flag that stops EngineLoop.Run, whereas in a built player Unity closes
			// the application.
			EngineLoop.quitRequested = true;
		}

		/// <summary>
		/// Always false here, and the callback never runs, whereas Unity returns true and calls
		/// back on platforms that give an advertising identifier.
		/// </summary>
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			return false;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Drop()
		{
			values = null;
		}

		// one entry a line: type, tab, key, tab, value (\\, \t, \n escaped)
		static Dictionary<string, string> Values
		{
			get
			{
				string file = FilePath;
				if (values != null && loadedFrom == file) return values;
				values = new Dictionary<string, string>();
				loadedFrom = file;
				if (File.Exists(file))
				{
					foreach (var line in File.ReadAllLines(file))
					{
						var parts = line.Split('\t');
						if (parts.Length == 3) values[Unescape(parts[1])] = parts[0] + ":" + Unescape(parts[2]);
					}
				}
				return values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = type + ":" + value;
			// Every set writes the whole file at once, whereas Unity keeps changes in memory until
			// Save or a normal quit.
			Save();
		}

		static string Get(string key, char type)
		{
			if (Values.TryGetValue(key, out var v) && v[0] == type) return v.Substring(2);
			return null;
		}

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var pair in Values) sb.Append(pair.Value[0]).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.Substring(2))).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, 's', value ?? "");
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			var v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			var v = Get(key, 'f');
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, 's') ?? defaultValue;
		}
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes", "" };

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				foreach (var ext in textExtensions)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			// GameObject, component and abstract types always give null here, and other non-text
			// types give a new, empty instance, whereas Unity returns the asset stored at that
			// path.
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset()
		{
			content = "";
		}

		public TextAsset(string text)
		{
			content = text;
		}

		public string text { get { return content; } }

		// as in Unity, a text asset prints as its text
		public override string ToString()
		{
			return content;
		}
	}

	public static class Debug
	{
		static void Write(string level, object message)
		{
			Console.Error.WriteLine(level + message);
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write("", string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write("Error: ", string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write("Exception: ", exception);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// <summary>
		/// A fixed 4096 in this stub, whereas Unity reports the device's memory in megabytes.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// These can be set here and start at 1280 by 720, whereas in Unity they are read-only and
		/// report the real screen.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new Exception("AndroidJavaObject: Java classes are only available on Android (" + className + ")");
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			throw new Exception("AndroidJavaObject: no Java VM");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			throw new Exception("AndroidJavaObject: no Java VM");
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return EngineLoop.LoadScene(sceneName, mode);
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return EngineLoop.UnloadScene(sceneName);
		}
	}
}

// namespaces the scripts only import: a type is needed for the namespace to exist in the assembly
namespace UnityEngine.UI
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Serialization
{
	internal static class NamespaceMarker
	{
	}
}
