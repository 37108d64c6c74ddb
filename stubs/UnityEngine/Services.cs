// Stand-in for Unity's engine services (time, input, application, scenes, resources, stored prefs,
// log) and its assets: not Unity. What the host sets for input holds for the next frame only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		internal static float unscaledDeltaTime { get; set; }
		internal static float time { get; set; }
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touches.Count; } }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>The host holds these keys down for the next frame.</summary>
		public static void HoldKeys(params KeyCode[] held) { keys.UnionWith(held); }

		/// <summary>The host delivers a touch that moves this much in the next frame.</summary>
		public static void AddTouch(Vector2 deltaPosition) { touches.Add(new Touch { deltaPosition = deltaPosition }); }

		internal static void Clear()
		{
			keys.Clear();
			touches.Clear();
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static void LoadLevel(string name) { EngineHost.LoadScene(name); }

		public static bool CanStreamedLevelBeLoaded(string levelName) { return EngineHost.HasScene(levelName); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Stored values, kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	/// <summary>
	/// TextAssets come from the files under Resources/ beside the program, named by their path
	/// without the extension; prefabs come from those the host registered under a path.
	/// </summary>
	public static class Resources
	{
		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			if (EngineHost.prefabs.TryGetValue(path, out Object prefab)) return prefab;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : Text(file);
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, path);
			var found = new List<Object>();
			if (Directory.Exists(dir) && systemTypeInstance == typeof(TextAsset))
				found.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(Text));
			found.AddRange(EngineHost.prefabs.Where(p => p.Key.StartsWith(path + "/") && systemTypeInstance.IsInstanceOfType(p.Value)).Select(p => p.Value));
			return found.ToArray();
		}

		public static void UnloadUnusedAssets() { }

		private static TextAsset Text(string file)
		{
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Destroys every object but those kept by DontDestroyOnLoad, then builds the scene; inside a frame, at its end.</summary>
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
	}
}
