// Stand-in for the Unity engine's services (Debug, Application, PlayerPrefs, Resources, SystemInfo, Screen, Input,
// Physics, LayerMask) and the enums and attributes the game names. The data folder and the system language come
// from the settings (QUIZANDFLY_DATA, QUIZANDFLY_LANGUAGE or the example's arguments).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		// Where the log goes; none by default.
		public static TextWriter Output;

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("WARNING ", message); }
		public static void LogWarning(object message, Object context) { Write("WARNING ", message); }
		public static void LogError(object message) { Write("ERROR ", message); }

		/// <summary>
		/// Draws nothing in this stub; in Unity the line shows in the Scene view for the given
		/// duration.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		static void Write(string level, object message)
		{
			if (Output != null)
			{
				lock (Output)
				{
					Output.WriteLine(level + message);
				}
			}
		}
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum SystemLanguage { English, German, French, Italian }
	public enum KeyCode { None, LeftShift, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	public static class Application
	{
		public static string persistentDataPath = Environment.GetEnvironmentVariable("QUIZANDFLY_DATA") ?? Path.GetFullPath("data");
		public static SystemLanguage systemLanguage = Enum.TryParse(Environment.GetEnvironmentVariable("QUIZANDFLY_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
		public static readonly List<string> openedUrls = new List<string>();

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		// No browser here: the address is printed and kept.
		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Console.WriteLine("[browser] opens " + url);
		}

		// Nothing is drawn: the screenshot is a blank placeholder image.
		public static void CaptureScreenshot(string fileName, int superSize)
		{
			// superSize is ignored here; in Unity it multiplies the screenshot's resolution.
			File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
		}
	}

	// Kept in a file in the data folder.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	// Text assets are files in Resources/ next to the assembly; prefabs are the ones the scene builder registered;
	// anything else asked for by type is a blank placeholder (missing art).
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static void Register(string path, Object asset)
		{
			registered[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset) && (type == null || type.IsInstanceOfType(asset)))
			{
				return asset;
			}
			if (type == null || type == typeof(TextAsset))
			{
				string dir = Path.Combine(Root, Path.GetDirectoryName(path));
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file != null)
				{
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
				}
			}
			if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset))
			{
				return null;
			}
			asset = type == typeof(GameObject) ? Engine.MakePrefab(new GameObject()) : (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string deviceModel { get { return "Stand-in"; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed, writable field here; in Unity the width is read-only and comes from the actual
		/// screen.
		/// </summary>
		public static int width = 1024;
	}

	// The host presses keys; a press lasts one frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static void Press(params KeyCode[] keys)
		{
			held.UnionWith(keys);
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		/// <summary>
		/// Gives the same as GetKey here; in Unity GetKeyDown is true only in the frame the key
		/// went down, and GetKey is true while it is held.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }

		internal static void EndFrame() { held.Clear(); }
		internal static void Clear() { held.Clear(); }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics
	{
		// No world geometry here: a ray finds nothing.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public static class LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string name)
		{
			// A name not in the list is added and gets a new index, unlike Unity, where an
			// undefined layer name gives -1.
			if (!layers.Contains(name))
			{
				layers.Add(name);
			}
			return layers.IndexOf(name);
		}
	}
}
