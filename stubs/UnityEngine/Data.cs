// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a JSON file, Resources read
// from the Resources folder beside the program, JsonUtility with Unity's field rules,
// Application, Screen, Debug, AndroidJavaClass and WWW (real HTTP). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();
		static string _path;
		static bool _dirty;

		/// <summary>The file the prefs are kept in (set by the host); setting it loads that file.</summary>
		public static string FilePath
		{
			get => _path;
			set
			{
				_path = value;
				_values = new Dictionary<string, JsonElement>();
				if (value != null && File.Exists(value))
					_values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(value)) ?? _values;
			}
		}
		static void Set(string key, object v) { _values[key] = JsonSerializer.SerializeToElement(v); _dirty = true; }
		public static void SetInt(string key, int v) => Set(key, v);
		public static void SetFloat(string key, float v) => Set(key, v);
		public static void SetString(string key, string v) => Set(key, v ?? "");
		public static int GetInt(string key, int d = 0) => _values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? (e.TryGetInt32(out var i) ? i : (int)e.GetDouble()) : d;
		public static float GetFloat(string key, float d = 0) => _values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : d;
		public static string GetString(string key, string d = "") => _values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : d;
		public static bool HasKey(string key) => _values.ContainsKey(key);
		public static void DeleteKey(string key) { if (_values.Remove(key)) _dirty = true; }
		public static void DeleteAll() { _values.Clear(); _dirty = true; }
		/// <summary>Writes the prefs to their file (also done at the end of a frame that changed them).</summary>
		public static void Save()
		{
			_dirty = false;
			if (_path == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
			File.WriteAllText(_path, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
		}
		/// <summary>
		/// This stub writes the prefs to disk at the end of every frame that changed them, while
		/// Unity writes them on Save or when the application quits.
		/// </summary>
		static PlayerPrefs() { Engine.onEndOfFrame += () => { if (_dirty) Save(); }; }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>Where the Resources folder is (beside the running program unless the host says).</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (var ext in new[] { ".json", ".txt", ".bytes" })
				{
					var f = Path.Combine(Root, path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
				}
			var name = Path.GetFileName(path);
			// Sprites, textures, audio clips and materials come back as blank placeholders named
			// after the path whether or not such an asset exists, unlike Unity, which returns null
			// for a missing asset.
			if (type == typeof(Sprite)) return Sprite.Blank(name);
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			return null;
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);
		/// <summary>
		/// prettyPrint is ignored in this stub and the output is always compact, while Unity
		/// indents the JSON when prettyPrint is true.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			Write(sb, obj, obj.GetType());
			return sb.ToString();
		}
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			var o = Activator.CreateInstance(type, true);
			if (string.IsNullOrEmpty(json)) return o;
			using var doc = JsonDocument.Parse(json);
			return Fill(o, doc.RootElement);
		}
		public static void FromJsonOverwrite(string json, object obj)
		{
			using var doc = JsonDocument.Parse(json);
			Fill(obj, doc.RootElement);
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
			foreach (var t in chain)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && Serializable(f.FieldType))
						yield return f;
		}
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
			return t.GetCustomAttribute<SerializableAttribute>() != null && !t.IsGenericType;
		}
		static void Write(StringBuilder sb, object v, Type t)
		{
			if (t == typeof(string)) { sb.Append(JsonSerializer.Serialize((string)v ?? "")); return; }
			if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
			if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (v != null) foreach (var e in (IEnumerable)v) { if (!first) sb.Append(','); first = false; Write(sb, e ?? Activator.CreateInstance(et, true), et); }
				sb.Append(']');
				return;
			}
			if (v == null) v = Activator.CreateInstance(t, true);
			sb.Append('{');
			bool f1 = true;
			foreach (var f in Fields(t))
			{
				if (!f1) sb.Append(','); f1 = false;
				sb.Append('"').Append(f.Name).Append("\":");
				Write(sb, f.GetValue(v), f.FieldType);
			}
			sb.Append('}');
		}
		static object Fill(object o, JsonElement e)
		{
			if (e.ValueKind != JsonValueKind.Object) return o;
			foreach (var f in Fields(o.GetType()))
				if (e.TryGetProperty(f.Name, out var p)) f.SetValue(o, Read(p, f.FieldType, f.GetValue(o)));
			return o;
		}
		static object Read(JsonElement e, Type t, object current)
		{
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.Number ? (long)e.GetDouble() : 0);
			if (t.IsPrimitive)
			{
				double d = e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 0;
				if (t == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var l)) return l;
				return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, et, null)).ToList() : new List<object>();
				if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in items) list.Add(x);
				return list;
			}
			var o = current ?? Activator.CreateInstance(t, true);
			return Fill(o, e);
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Reachability and platform are fixed values that can be set here, while Unity's are
		/// read-only and report the running device.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		static string _persistent;
		public static string persistentDataPath
		{
			// The persistent path is a fixed folder under the system temp directory and can be
			// set, unlike Unity's read-only per-application path.
			get { if (_persistent == null) { _persistent = Path.Combine(Path.GetTempPath(), "game-persistent"); Directory.CreateDirectory(_persistent); } return _persistent; }
			set => _persistent = value;
		}
		/// <summary>What the host does on Quit (the Player stops).</summary>
		public static Action onQuit;
		public static bool isQuitting { get; private set; }
		public static void Quit() { Debug.Log("Application.Quit"); isQuitting = true; onQuit?.Invoke(); }
		/// <summary>
		/// OpenURL only logs the URL here; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
	}

	public static class Screen
	{
		/// <summary>
		/// Width, height and dpi are fixed values that can be set here; Unity's are read-only and
		/// come from the real display.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 440;
	}

	public static class Debug
	{
		/// <summary>Whether Log prints (warnings and errors always do).</summary>
		public static bool logEnabled = true;
		public static void Log(object m) { if (logEnabled) Console.WriteLine(m); }
		public static void LogError(object m) => Console.Error.WriteLine("Error: " + m);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}

	/// <summary>This machine has no Android: each static call is logged and answers the default.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void CallStatic(string method, params object[] args) => Debug.Log("Android " + className + "." + method + "(" + string.Join(", ", args) + ")");
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	/// <summary>HTTP through HttpClient, and file:// reads.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task _task;
		public string url { get; }
		public bool isDone => _task.IsCompleted;
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes ?? new byte[0]);
		/// <summary>
		/// texture gives a new blank 2x2 texture each time and ignores the downloaded bytes, while
		/// Unity's WWW decodes the downloaded image into it.
		/// </summary>
		public Texture2D texture => new Texture2D(2, 2);
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			_task = Run(postData, headers);
		}
		async Task Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					var path = url.Substring(7);
					if (path.StartsWith("//")) path = path.Substring(1);
					bytes = await File.ReadAllBytesAsync(path);
					return;
				}
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				var resp = await _client.SendAsync(req);
				bytes = await resp.Content.ReadAsByteArrayAsync();
				if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
		public void Dispose() { }
	}
}
