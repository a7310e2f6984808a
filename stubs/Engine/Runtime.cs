// Stand-in for Unity's runtime services: Time (fixed step driven by the player), Application
// (levels, persistentDataPath, language), Debug (one printed line a call), PlayerPrefs (a file
// under persistentDataPath), Resources (what the player registered; blank art under the art folders),
// Input (mouse state set by the player) and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Runtime services driven entirely by the player: time advances in fixed steps, and mouse
	/// input and assets are set from outside.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Stepped time from Advance, not the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		internal static void Advance(float step)
		{
			unscaledDeltaTime = step; unscaledTime += step;
			deltaTime = step * timeScale; time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public enum RuntimePlatform { Android, LinuxPlayer }

	public enum SystemLanguage { English, French }

	public static class Application
	{
		static string dataPath;
		/// <summary>Set by the player (argument or environment); a folder under the home by default.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".galvivia");
				return dataPath;
			}
			set { dataPath = value; Directory.CreateDirectory(dataPath); PlayerPrefs.Load(); }
		}
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Fixed at true, whereas in Unity this is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static void LoadLevel(int index) { Engine.RequestScene(index); }
		/// <summary>
		/// Only logs the URL, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e)
		{
			string at = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + at);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }
		internal static void Load()
		{
			values = System.IO.File.Exists(File)
				? XElement.Load(File).Elements("pref").ToDictionary(e => (string)e.Attribute("key"), e => e.Value)
				: new Dictionary<string, string>();
		}
		public static void Save()
		{
			new XElement("prefs", values.Select(p => new XElement("pref", new XAttribute("key", p.Key), p.Value))).Save(File);
		}
		/// <summary>
		/// Writes the file on every set, whereas Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, string v) { values[key] = v; Save(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string d) { string v; return values.TryGetValue(key, out v) ? v : d; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> artFolders = new Dictionary<string, Type>();
		/// <summary>Registers what Resources.Load(path) gives: a prefab or an asset.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }
		/// <summary>Any path under the folder gives blank art of the kind asked for (by default the folder's kind), named after the path.</summary>
		public static void RegisterArt(string folder, Type kind) { artFolders[folder + "/"] = kind; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (assets.TryGetValue(path, out o)) return type.IsInstanceOfType(o) ? o : null;
			foreach (var folder in artFolders)
				if (path.StartsWith(folder.Key))
				{
					Type kind = type.IsAssignableFrom(folder.Value) ? folder.Value : type;
					if (typeof(Component).IsAssignableFrom(kind) || kind == typeof(GameObject) || kind.IsAbstract) return null;
					Object art = (Object)Activator.CreateInstance(kind, true);
					art.name = path;
					return art;
				}
			return null;
		}
	}

	public static class Input
	{
		static bool down, held, up;
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }
		/// <summary>The player presses or releases the mouse button for the next frame.</summary>
		public static void SetMouse(bool pressed, Vector3 position)
		{
			mousePosition = position;
			if (pressed && !held) down = true;
			if (!pressed && held) up = true;
			held = pressed;
		}
		/// <summary>
		/// Only button 0 is tracked, so right and middle buttons never report presses, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		internal static void EndFrame() { down = up = false; }
		internal static void Reset() { down = up = held = false; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}
}
