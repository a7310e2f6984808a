// The player's side of the engine: scenes in build order, the frame loop and the typed
// commands (click, hold, type, choose, slide, wait, show, gizmos, pause, resume, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Game
	{
		public static readonly string[] Scenes = { "Meta1", "Gym1", "TestAnimatable", "TestPopups", "InitScript", "Splash", "GizmoDrawers" };
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
		{
			{ "Meta1", Meta1.Build },
			{ "Gym1", Gym1.Build },
			{ "TestAnimatable", TestAnimatable.Build },
			{ "TestPopups", TestPopups.Build },
			{ "InitScript", InitScript.Build },
			{ "Splash", Splash.Build },
			{ "GizmoDrawers", GizmoDrawers.Build },
		};

		/// <summary>A fresh engine with the named first scene loaded, before its first frame.</summary>
		public static void Start(string scene, string dataPath)
		{
			Engine.Reset();
			if (dataPath != null) Application.persistentDataPath = dataPath;
			Engine.Scenes = Scenes;
			Engine.SceneBuilder = name =>
			{
				Action build;
				if (!builders.TryGetValue(name, out build)) return false;
				build();
				return true;
			};
			Engine.LoadScene(scene);
		}

		public static void Frames(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += Engine.Step) Engine.Frame();
		}

		/// <summary>Sends OnApplicationPause / OnApplicationQuit as the device does when the game stops.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) Engine.Call(mb, "OnApplicationPause", true);
			foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) Engine.Call(mb, "OnApplicationQuit");
		}

		/// <summary>Runs one typed command; false when it asks to quit.</summary>
		public static bool Run(string line)
		{
			string cmd, path, arg;
			Split(line.Trim(), out cmd, out path, out arg);
			if (cmd.Length == 0 || cmd.StartsWith("#")) return true;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (cmd)
				{
					case "quit": return false;
					case "wait": Frames(Number(path)); break;
					case "show": Show(path); break;
					case "click": Click(Need(path), 0); break;
					case "hold": Click(Need(path), Number(arg)); break;
					case "type":
						InputField field = Need<InputField>(path);
						field.text = arg ?? "";
						field.onEndEdit.Invoke(field.text);
						Engine.Frame();
						break;
					case "choose": Need<Dropdown>(path).value = (int)Number(arg); Engine.Frame(); break;
					case "slide": Need<Slider>(path).value = Number(arg); Engine.Frame(); break;
					case "gizmos": Engine.DrawGizmos(); break;
					case "pause": Pause(true); break;
					case "resume": Pause(false); break;
					default: Console.WriteLine("Unknown command: " + cmd + " (click, hold, type, choose, slide, wait, show, gizmos, pause, resume, quit)"); break;
				}
			}
			catch (ArgumentException e) { Console.WriteLine(e.Message); }
			return true;
		}

		// COMMAND PATH [ARG]: a path with spaces may be quoted; hold, choose and slide take their
		// number last, type its text after the path; click and show take the rest of the line;
		// PATH#N names the n-th of several active objects that share the path.
		static void Split(string line, out string cmd, out string path, out string arg)
		{
			int space = line.IndexOf(' ');
			cmd = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			path = rest.Length > 0 ? rest : null;
			arg = null;
			int cut = -1;
			if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0) { cut = rest.IndexOf('"', 1); path = rest.Substring(1, cut - 1); cut++; }
			else if (cmd == "type") cut = rest.IndexOf(' ');
			else if (cmd == "hold" || cmd == "choose" || cmd == "slide") cut = rest.LastIndexOf(' ');
			if (cut > 0)
			{
				if (path == rest) path = rest.Substring(0, cut);
				arg = rest.Substring(cut).Trim();
			}
		}

		static float Number(string s)
		{
			float v;
			if (s == null || !float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) throw new ArgumentException("A number is needed, not '" + s + "'");
			return v;
		}

		static GameObject Need(string path)
		{
			GameObject go = path == null ? null : Find(path);
			if (go == null) throw new ArgumentException("No active object '" + path + "'");
			return go;
		}

		// PATH#N: the n-th (from 1) active object that the path names, in creation order, for copies
		// that share a name (the store's StoreItem(Clone) objects); any other path as GameObject.Find.
		static GameObject Find(string path)
		{
			int hash = path.LastIndexOf('#'), n;
			if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out n)) return GameObject.Find(path);
			string tail = "/" + path.Substring(0, hash).TrimStart('/');
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
				.Where(g => PathOf(g.transform).EndsWith(tail)).Skip(n - 1).FirstOrDefault();
		}

		static string PathOf(Transform t) { return (t.parent == null ? "" : PathOf(t.parent)) + "/" + t.name; }

		static T Need<T>(string path) where T : Component
		{
			T c = Need(path).GetComponent<T>();
			if (c == null) throw new ArgumentException("'" + path + "' has no " + typeof(T).Name);
			return c;
		}

		// A Button or Toggle is used as the event system would; anything else is touched through
		// the main camera and the colliders under the mouse.
		static void Click(GameObject go, float hold)
		{
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			if (button != null && hold == 0)
			{
				if (button.interactable) button.onClick.Invoke(); else Console.WriteLine("'" + go.name + "' is not interactable");
				Engine.Frame();
				return;
			}
			if (toggle != null && hold == 0) { toggle.isOn = !toggle.isOn; Engine.Frame(); return; }
			Camera cam = Camera.main;
			Collider collider = go.GetComponentInChildren<Collider>();
			if (cam == null || collider == null) throw new ArgumentException("'" + go.name + "' has no button, toggle or collider to touch");
			BoxCollider box = collider as BoxCollider;
			Vector3 point = collider.transform.TransformPoint(box != null ? box.center : Vector3.zero);
			Vector3 screen = cam.WorldToScreenPoint(point);
			Input.SetMouse(true, screen);
			Engine.Frame();
			Frames(hold);
			Input.SetMouse(false, screen);
			Engine.Frame();
		}

		static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				Engine.Call(mb, "OnApplicationPause", paused);
				Engine.Call(mb, "OnApplicationFocus", !paused);
			}
			Engine.Frame();
		}

		// Prints the active objects under the path (every root without one), with their texts and values.
		static void Show(string path)
		{
			IEnumerable<GameObject> roots = path == null
				? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)
				: new[] { Need(path) };
			foreach (GameObject go in roots) Show(go.transform, 0);
		}

		static void Show(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy) return;
			string value = Describe(t.gameObject);
			Console.WriteLine(new string(' ', depth * 2) + t.name + (value.Length > 0 ? ": " + value : ""));
			for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
		}

		static string Describe(GameObject go)
		{
			var parts = new List<string>();
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null) parts.Add("\"" + mesh.text.Replace("\n", "\\n") + "\"");
			InputField field = go.GetComponent<InputField>();
			if (field != null) parts.Add("field \"" + field.text + "\"");
			Dropdown dd = go.GetComponent<Dropdown>();
			if (dd != null) parts.Add("choice " + dd.value + (dd.value < dd.options.Count ? " \"" + dd.options[dd.value].text + "\"" : ""));
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) parts.Add("value " + slider.value.ToString(CultureInfo.InvariantCulture));
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null) parts.Add(toggle.isOn ? "on" : "off");
			foreach (AudioSource audio in go.GetComponents<AudioSource>())
				if (audio.clip != null) parts.Add("audio " + audio.clip.name + (audio.isPlaying ? " playing" : " stopped"));
			Image image = go.GetComponent<Image>();
			if (image != null && image.sprite != null) parts.Add("sprite " + image.sprite.name);
			RawImage raw = go.GetComponent<RawImage>();
			if (raw != null && raw.texture != null) parts.Add("texture " + raw.texture.name);
			return string.Join(", ", parts);
		}
	}
}
