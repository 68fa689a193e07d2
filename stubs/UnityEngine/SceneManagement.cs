// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes registered by build index
// and name with a build callback; LoadScene switches at the end of the frame. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal readonly int handle;
		internal Scene(int handle) { this.handle = handle; }
		public int buildIndex => handle;
		public string name => SceneManager.NameOf(handle);
		public bool IsValid() => handle >= 0;
	}
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static readonly Dictionary<int, (string name, Action build)> _scenes = new Dictionary<int, (string, Action)>();
		static int _active = -1;
		static int? _pending;

		/// <summary>The host registers each scene with the code that builds its objects.</summary>
		public static void Register(int buildIndex, string name, Action build) => _scenes[buildIndex] = (name, build);
		public static void Clear() { _scenes.Clear(); _active = -1; _pending = null; }
		internal static string NameOf(int index) => _scenes.TryGetValue(index, out var s) ? s.name : "";
		public static Scene GetActiveScene() => new Scene(_active);
		public static int sceneCountInBuildSettings => _scenes.Count;

		public static void LoadScene(int buildIndex) { if (!_scenes.ContainsKey(buildIndex)) throw new ArgumentException("Scene " + buildIndex + " is not registered"); _pending = buildIndex; }
		public static void LoadScene(string name) => LoadScene(_scenes.First(s => s.Value.name == name).Key);
		public static void LoadScene(int buildIndex, LoadSceneMode mode) => LoadScene(buildIndex);
		public static void LoadScene(string name, LoadSceneMode mode) => LoadScene(name);

		/// <summary>Switches now: old roots go (but DontDestroyOnLoad ones), the new scene is built.</summary>
		public static void SwitchNow(int buildIndex)
		{
			_pending = null;
			Engine.DestroyRoots(r => !r._dontDestroy);
			_active = buildIndex;
			Engine.sceneHandle = buildIndex;
			Engine.DeferAwake(_scenes[buildIndex].build);
		}
		static SceneManager() { Engine.onEndOfFrame += () => { if (_pending.HasValue) SwitchNow(_pending.Value); }; }
	}
}
