// The host's commands: taps, drags, keys, waits, pause and resume, and what the screen shows.
// The Player reads them from the console; tests call them directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public class Host
	{
		public const float FrameTime = 1f / 30f;
		public bool Quitting { get; private set; }
		/// <summary>In the background between pause and resume: no frames run.</summary>
		public bool Paused { get; private set; }
		GameObject _held;
		float _releaseAt;

		public Host() { Application.onQuit = () => Quit(); }

		/// <summary>Starts the game at scene 0 with its prefs kept in the given file.</summary>
		public void Start(string prefsFile)
		{
			PlayerPrefs.FilePath = prefsFile;
			Scenes.Register();
			SceneManager.SwitchNow(0);
		}

		/// <summary>Runs frames for the given seconds of game time at once (tests).</summary>
		public void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame(FrameTime);
		}

		/// <summary>One frame, unless paused; a held press is released once its time is up.</summary>
		public void Frame(float deltaTime)
		{
			if (Paused) return;
			Engine.RunFrame(deltaTime);
			if (_held != null && Time.unscaledTime >= _releaseAt - 1e-4f) { Engine.PointerUp(_held, true); _held = null; }
		}

		/// <summary>An object by a path of names from a root, or by a unique name anywhere; active ones first;
		/// PATH#N the N-th of the objects at PATH (clones of one prefab share a name).</summary>
		public static GameObject Find(string path)
		{
			int hash = path.LastIndexOf('#'), nth = 0;
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
			var all = Engine.AllGameObjects().ToList();
			IEnumerable<GameObject> matches;
			if (path.Contains('/'))
			{
				var parts = path.Split('/');
				matches = all.Where(g => g.name == parts[^1] && PathEndsWith(g.transform, parts));
			}
			else matches = all.Where(g => g.name == path);
			var list = matches.ToList();
			var active = list.Where(g => g.activeInHierarchy).ToList();
			if (nth > 0) return active.Concat(list.Except(active)).ElementAtOrDefault(nth - 1);
			if (active.Count >= 1) return active[0];
			return list.FirstOrDefault();
		}
		static bool PathEndsWith(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return true;
		}

		/// <summary>Why the object at a path can't be touched, or null when it can.</summary>
		static string Unreachable(string path, GameObject go) => go == null ? "no object " + path : !Engine.Touchable(go) ? path + " is not shown" : null;

		public string Tap(string path)
		{
			var go = Find(path);
			if (Unreachable(path, go) is string why) return why;
			Engine.Tap(go);
			return "tapped " + path;
		}

		/// <summary>A press held on an object for the given seconds of frames, then released there.</summary>
		public string Hold(string path, float seconds)
		{
			var go = Find(path);
			if (Unreachable(path, go) is string why) return why;
			Engine.PointerDown(go);
			_held = go;
			_releaseAt = Time.unscaledTime + seconds;
			return "holding " + path;
		}

		public string Drag(string path, string to)
		{
			var go = Find(path);
			var target = Find(to);
			if (Unreachable(path, go) is string why) return why;
			if (target == null) return "no object " + to;
			Engine.Drag(go, Engine.ScreenPoint(target), FrameTime);
			return "dragged " + path + " to " + to;
		}

		public void Pause()
		{
			Paused = true;
			Engine.Broadcast("OnApplicationFocus", false);
			Engine.Broadcast("OnApplicationPause", true);
		}

		public void Resume()
		{
			Paused = false;
			Engine.Broadcast("OnApplicationPause", false);
			Engine.Broadcast("OnApplicationFocus", true);
		}

		public void Quit()
		{
			if (Quitting) return;
			Quitting = true;
			Engine.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>The active objects under a path (or every root) with what they show.</summary>
		public static string Show(string path = null)
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex + " " + SceneManager.GetActiveScene().name);
			var roots = path == null ? Engine.Roots().Where(r => r.activeInHierarchy) : new[] { Find(path) }.Where(g => g != null);
			foreach (var r in roots) Describe(r.transform, 0, sb);
			return sb.ToString();
		}
		static void Describe(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			var go = t.gameObject;
			var parts = new List<string>();
			var text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.text.Length > 0) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
			var image = go.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null) parts.Add("sprite " + image.sprite.name);
			if (image != null && image.sprite == null) parts.Add(image.enabled ? "image on" : "image off");
			if (image != null && image.type == Image.Type.Filled) parts.Add("fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
			var sr = go.GetComponent<SpriteRenderer>();
			if (sr != null && sr.enabled && sr.sprite != null) parts.Add("sprite " + sr.sprite.name);
			var animator = go.GetComponent<Animator>();
			if (animator != null && animator.currentState.Length > 0) parts.Add("plays " + animator.currentState);
			var slider = go.GetComponent<Slider>();
			if (slider != null) parts.Add("slider " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
			var selectable = go.GetComponent<Selectable>();
			if (selectable != null && !selectable.interactable) parts.Add("not interactable");
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			if (parts.Count > 0) sb.Append(": ").Append(string.Join(", ", parts));
			sb.AppendLine();
			for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, sb);
		}

		public const string Help = @"commands:
  tap PATH        a tap on the object at PATH (names from a root joined by /, or a unique name;
                  PATH#N picks the N-th of several objects at PATH)
  drag PATH TO    press on PATH, move to TO's position, release
  hold PATH SECONDS  a press held on PATH for SECONDS, then released
  key NAME        a key down for one frame (escape)
  wait SECONDS    let the game run
  type PATH TEXT  types TEXT into the input field at PATH
  pause, resume   the application goes to the background and comes back
  show [PATH]     the active objects under PATH with their text, sprite, the state an Animator plays,
                  whether an Image with no sprite is on, fill, slider, interactable
  quit            quit the game
  help            this text";

		/// <summary>Runs one command line; returns what to print and, for wait, the seconds to wait.</summary>
		public string Execute(string line, out float wait)
		{
			wait = 0;
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return null;
			var arg = words.Length > 1 ? words[1].Trim() : null;
			switch (words[0].ToLowerInvariant())
			{
				case "tap": return arg == null ? "tap PATH" : Tap(arg);
				case "drag":
					var ends = arg?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					return ends == null || ends.Length != 2 ? "drag PATH TO" : Drag(ends[0], ends[1]);
				case "hold":
					var held = arg?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (held == null || held.Length != 2 || !float.TryParse(held[1], NumberStyles.Float, CultureInfo.InvariantCulture, out wait)) return "hold PATH SECONDS";
					var holding = Hold(held[0], wait);
					wait += FrameTime;
					return holding;
				case "key":
					if (arg == null || !Enum.TryParse<KeyCode>(arg, true, out var key)) return "key NAME (escape)";
					Input.PressKey(key);
					return "key " + key;
				case "wait":
					if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out wait)) return "wait SECONDS";
					return null;
				case "type":
					var input = arg?.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
					var field = input == null || input.Length != 2 ? null : Find(input[0])?.GetComponent<InputField>();
					if (field == null) return "type PATH TEXT (PATH an input field)";
					if (Unreachable(input[0], field.gameObject) is string hidden) return hidden;
					field.text = input[1];
					return "typed into " + input[0];
				case "pause": Pause(); return "paused";
				case "resume": Resume(); return "resumed";
				case "show": return Show(arg);
				case "quit": Quit(); return "bye";
				case "help": return Help;
				default: return "unknown command " + words[0] + "; try help";
			}
		}
	}
}
