// Starts the game as the Player does (its Host and scene code), each test on a fresh prefs file
// and fresh statics, and steps frames with a fixed deltaTime.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		protected Host Host;

		protected GameTest()
		{
			Debug.logEnabled = Environment.GetEnvironmentVariable("GAME_LOG") != null;
			if (Debug.logEnabled) { var log = new StreamWriter(Environment.GetEnvironmentVariable("GAME_LOG"), true) { AutoFlush = true }; Console.SetOut(log); Console.SetError(log); }
			ResetStatics();
			UnityEngine.Random.InitState(1);
			Host = new Host();
		}

		/// <summary>Forgets the engine's objects and the game's statics, as a new process would.</summary>
		protected static void ResetStatics()
		{
			Engine.Reset();
			SceneManager.Clear();
			var game = typeof(GameSystem).Assembly;
			foreach (var t in game.GetTypes().Where(t => !t.IsGenericTypeDefinition))
			{
				var b = t.BaseType;
				if (b != null && b.IsGenericType && (b.GetGenericTypeDefinition().Name.StartsWith("Singleton")))
					b.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
			foreach (var name in new[] { "IsSetValue", "IsRunTitle", "IsLoading", "IsRunTutorial", "IsDelete" })
				typeof(PlayerPrefsManager).GetField(name).SetValue(null, false);
			typeof(PlayerPrefsManager).GetField("onUserDataUpdated", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
			var table = typeof(LocaliztionManager).GetField("LocalizationTable", BindingFlags.NonPublic | BindingFlags.Static);
			table.SetValue(null, Activator.CreateInstance(table.FieldType));
			typeof(LocaliztionManager).GetField("TextLocalizationList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Collections.Generic.List<TextLocalization>());
			typeof(PrironorAdController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new PrironorAdController());
		}

		/// <summary>Writes prefs before the start (a saved game).</summary>
		protected void Prefs(Action write)
		{
			PlayerPrefs.FilePath = PrefsFile;
			// Stage keys are named after the active scene: write them as scene 1.
			SceneManager.Register(1, "Game", () => { });
			SceneManager.SwitchNow(1);
			write();
			PlayerPrefs.Save();
			SceneManager.Clear();
		}

		/// <summary>Starts at scene 0 and runs until scene 1 has started.</summary>
		protected void Start(float seconds = 1.5f)
		{
			Host.Start(PrefsFile);
			Host.Run(seconds);
		}

		/// <summary>Quits and starts again on the same prefs file, as a second run of the Player.</summary>
		protected void Restart(float seconds = 1.5f)
		{
			Host.Quit();
			ResetStatics();
			Host = new Host();
			Start(seconds);
		}

		/// <summary>A tap that must land, then a few frames.</summary>
		protected void Tap(string path, float seconds = 0.2f)
		{
			Assert.StartsWith("tapped", Host.Tap(path));
			Host.Run(seconds);
		}

		protected static GameObject Find(string path) => Host.Find(path);
		protected static bool Shown(string path) { var go = Host.Find(path); return go != null && go.activeInHierarchy; }
		protected static T Field<T>(object target, string name) => (T)Scenes.Get(target, name);

		protected static PlayerPrefsManager.StandStateStruct Piece(int level) => new PlayerPrefsManager.StandStateStruct { State = 2, Level = level };
		protected static PlayerPrefsManager.StandStateStruct BoxOf(int level, int type = 0) => new PlayerPrefsManager.StandStateStruct { State = 1, BoxType = type, Level = level };
		protected static PlayerPrefsManager.StandStateStruct Empty => new PlayerPrefsManager.StandStateStruct();
		protected static Cat[] Cats() => UnityEngine.Object.FindObjectsOfType<Cat>();
		protected static Box[] Boxes() => UnityEngine.Object.FindObjectsOfType<Box>();
		protected static Cat CatOn(int stand) => CatObjectGroup.Instance.CatStandList[stand].CatSit.GetComponentInChildren<Cat>();
		protected static string StandPath(int stand) => "CatStand_" + (stand < 6 ? "Default_" + (stand + 1) : "Level_" + (stand - 4));
		protected static string TextOf(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>A saved game past the tutorial: the top piece level and the stands, left just now.</summary>
		protected void SavedBoard(int maxLevel, params PlayerPrefsManager.StandStateStruct[] stands) => FinishedTutorial(() =>
		{
			PlayerPrefsManager.StandState = stands.ToList();
			PlayerPrefsManager.MaxLevel = maxLevel;
			PlayerPrefsManager.LeaveTime = DateTime.Now;
			PlayerPrefsManager.CloseTime = DateTime.Now;
		});

		/// <summary>Finishes the first-play tutorial in the saved prefs.</summary>
		protected void FinishedTutorial(Action more = null)
		{
			Prefs(() =>
			{
				PlayerPrefsManager.IsFinishTutorial = true;
				more?.Invoke();
			});
		}

		public void Dispose()
		{
			Engine.Reset();
			PlayerPrefs.FilePath = null;
			if (File.Exists(PrefsFile)) File.Delete(PrefsFile);
		}
	}
}
