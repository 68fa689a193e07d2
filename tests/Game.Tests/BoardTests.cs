// The title and the board: each job from the start, through the Player's scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Player;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Each fact below seeds saved prefs, starts the game scene through Host, drives it with taps,
	/// drags and simulated seconds, and then checks both the scene objects and the values held by
	/// PlayerPrefsManager.
	/// </summary>
	public class BoardTests : GameTest
	{

		/// <summary>
		/// Runs the title twice. The first run has no finished tutorial, and its prefs are wiped.
		/// The second run has a finished tutorial, and its prefs survive and choose the scene that
		/// gets loaded.
		/// </summary>
		[Fact]
		public void TitleWipesUnfinishedProgressKeepsFinishedAndLoadsTheSavedStage()
		{
			// The stray key "Other" and the money are seeded so that the wipe can be seen:
			// afterwards HasKey("Other") must be false, while the language and IsRunTitle come
			// back freshly set.
			Prefs(() => { PlayerPrefsManager.Money = 500; PlayerPrefs.SetInt("Other", 7); });
			Start();
			Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
			Assert.False(PlayerPrefs.HasKey("Other"));
			Assert.Equal("ZH_CH", PlayerPrefsManager.NowLanguage);
			Assert.True(PlayerPrefsManager.IsRunTitle);

			// Quitting, resetting statics and building a new Host means the second Start depends
			// only on the prefs set just below.
			Host.Quit();
			ResetStatics();
			Host = new Player.Host();
			// The stage saved here is the build index that the active scene must match after the
			// second Start.
			FinishedTutorial(() => { PlayerPrefs.SetInt("Other", 7); PlayerPrefsManager.CurrentStage = 1; });
			Start();
			Assert.Equal(7, PlayerPrefs.GetInt("Other"));
			Assert.Equal(PlayerPrefsManager.CurrentStage, SceneManager.GetActiveScene().buildIndex);
		}

		/// <summary>
		/// Walks the first-play tutorial. The tutorial popup is up and PageClick is hidden at the
		/// start. Three step taps, one merging drag, closing the new-piece popup and the step-5 tap
		/// must end with the tutorial flag saved and the main UI shown.
		/// </summary>
		[Fact]
		public void FirstPlayTutorialRunsItsFiveStepsByTaps()
		{
			Start();
			Assert.True(Shown("PopupTutorial/MainGroup"));
			Assert.False(Shown("Canvas/PageClick"));
			Tap("ButtonNext", 1);
			Tap("ImageClickStep2", 1);
			Tap("ImageClickStep3", 1);
			// Exactly two pieces must exist before step 4, because the drag merges one onto the
			// other.
			Assert.Equal(2, Cats().Length);
			Host.Drag(StandPath(4) + "/CatSit/CatPrefab(Clone)", StandPath(5) + "/CatSit");
			// The merge needs time to complete in simulated time before the stand's level is read.
			Host.Run(1.5f);
			Assert.Equal(2, CatOn(5).Level);
			// Reaching level 2 raises the new-piece popup, and the tutorial only moves on to step
			// 5 once that popup is closed.
			Tap("PopupNewCat/MainGroup/ButtonClose", 1);
			Tap("ImageClickStep5", 0.5f);
			Assert.True(PlayerPrefsManager.IsFinishTutorial);
			Assert.False(Shown("PopupTutorial/MainGroup"));
			Assert.True(Shown("Canvas/PageClick") && Shown("Canvas/MenuButton") && Shown("Canvas/GameInfo") && Shown("ButtonSpawnBox"));
		}

		/// <summary>
		/// The board has six stands, one holding a piece, so five stands are empty. A tap must take
		/// one second off SpawnTimer and count in TapBox. Spawning then fills the empty stands and
		/// stops at five boxes.
		/// </summary>
		[Fact]
		public void SpawnerDropsBoxesAndTapsTakeSecondsOff()
		{
			SavedBoard(1, Empty, Empty, Empty, Empty, Empty, Piece(1));
			Start();
			var spawner = SpawnBox.Instance;
			float before = spawner.SpawnTimer;
			Tap("ButtonSpawnBox", 0);
			// The timer is compared to one decimal place.
			Assert.Equal(before - 1, spawner.SpawnTimer, 1);
			Assert.Equal(1, PlayerPrefsManager.TapBox);
			Host.Run(PlayerPrefsManager.SpawnTime + 0.5f);
			Assert.True(Boxes().Length >= 1);
			// Six more spawn intervals would drop more than five boxes if nothing stopped them.
			// The count must still be 5, because only five stands are free.
			Host.Run(PlayerPrefsManager.SpawnTime * 6);
			Assert.Equal(5, Boxes().Length);
			// FullRectTransform is read by name, and it must sit at the origin once every stand is
			// taken.
			Assert.Equal(Vector2.zero, Field<RectTransform>(spawner, "FullRectTransform").anchoredPosition);
		}

		/// <summary>
		/// A box of level 3 on stand 0 must open in place into a level-3 piece, leave no box behind
		/// and count one opening.
		/// </summary>
		[Fact]
		public void TappingABoxOpensItIntoAPieceOfItsLevel()
		{
			SavedBoard(1, BoxOf(3), Piece(1));
			Start();
			Tap(StandPath(0) + "/BoxSit/BoxPrefab(Clone)", 0.5f);
			Assert.Empty(Boxes());
			Assert.Equal(3, CatOn(0).Level);
			Assert.Equal(1, PlayerPrefsManager.OpenBoxTimes);
		}

		/// <summary>
		/// The board starts as 1,1,3,-,2,5. Equal levels merge, so 0 onto 1 gives a 2 on stand 1
		/// and leaves stand 0 empty. Unequal levels swap. A drop on an empty stand moves the piece.
		/// </summary>
		[Fact]
		public void DraggingMergesEqualPiecesSwapsUnequalOnesAndMovesToEmptyStands()
		{
			SavedBoard(5, Piece(1), Piece(1), Piece(3), Empty, Piece(2), Piece(5));
			Start();
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(1.5f);
			Assert.Null(CatOn(0));
			Assert.Equal(2, CatOn(1).Level);
			Assert.Equal(1, PlayerPrefsManager.FuseTimes);

			// Dropping the 3 from stand 2 onto the 2 on stand 1 swaps them: stand 1 becomes 3 and
			// stand 2 becomes 2.
			Host.Drag(StandPath(2) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(0.5f);
			Assert.Equal(3, CatOn(1).Level);
			Assert.Equal(2, CatOn(2).Level);

			Host.Drag(StandPath(1) + "/CatSit/CatPrefab(Clone)", StandPath(3) + "/CatSit");
			Host.Run(0.5f);
			Assert.Null(CatOn(1));
			Assert.Equal(3, CatOn(3).Level);

			// Two drags follow with no time between them. Whatever they leave on stands 3 and 5,
			// stand 4's 2 dropped onto stand 2's 2 must still merge into a 3.
			Host.Drag(StandPath(5) + "/CatSit/CatPrefab(Clone)", StandPath(3) + "/CatSit");
			Host.Drag(StandPath(3) + "/CatSit/CatPrefab(Clone)", StandPath(5) + "/CatSit");
			Host.Run(0.5f);
			Host.Drag(StandPath(4) + "/CatSit/CatPrefab(Clone)", StandPath(2) + "/CatSit");
			Host.Run(1.5f);
			Assert.Equal(3, CatOn(2).Level);
		}

		/// <summary>
		/// Merging two 2s gives the first 3, so MaxLevel must become 3. The new-piece popup counts
		/// as shown if either the popup manager reports it or its MainGroup is visible.
		/// </summary>
		[Fact]
		public void MergingToANewTopLevelShowsTheNewPiece()
		{
			SavedBoard(2, Piece(2), Piece(2));
			Start();
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(1.5f);
			Assert.Equal(3, PlayerPrefsManager.MaxLevel);
			Assert.True(PopupManager.Instance.IsPopupShown("PopupNewCat") || Shown("PopupNewCat/MainGroup"));
		}

		/// <summary>
		/// After 3.5 seconds, money must have grown by 3 × (Earn(3,1) + Earn(1,1)), to one decimal
		/// place, and the money label must show the same value formatted by ToUnitString.
		/// </summary>
		[Fact]
		public void PiecesEarnEveryThreeSecondsIntoMoney()
		{
			SavedBoard(1, Piece(3), Piece(1));
			Start();
			var before = PlayerPrefsManager.Money;
			Host.Run(3.5f);
			Assert.Equal(before + 3 * (Singleton<CatManager>.Instance.Earn(3, 1) + Singleton<CatManager>.Instance.Earn(1, 1)), PlayerPrefsManager.Money, 1);
			Assert.Equal(SystemTools.ToUnitString(PlayerPrefsManager.Money), Find("TextMoney").GetComponent<UnityEngine.UI.Text>().text);
		}

		/// <summary>
		/// Exp is seeded one short of Exp(1,1), so the single merge must push the level to 2. The
		/// level-up must raise the stand list to 7 and show the new-land popup.
		/// </summary>
		[Fact]
		public void EnoughExpRaisesTheLevelAndAddsTheNextFloor()
		{
			SavedBoard(1, Piece(1), Piece(1));
			Prefs(() => PlayerPrefsManager.Exp = Singleton<LevelManager>.Instance.Exp(1, 1) - 1);
			Start();
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(3);
			Assert.Equal(2, PlayerPrefsManager.Level);
			Assert.Equal(7, CatObjectGroup.Instance.CatStandList.Count);
			Assert.True(Shown("PopupNewLand/MainGroup"));
		}

		/// <summary>
		/// From level 9 with exp one short, one merge must reach LV10. At that level the exp texts
		/// read "", the max label and "", the slider is full and Exp is reset to 0.
		/// </summary>
		[Fact]
		public void ReachingTheTopLevelShowsTheFullBarAtOnce()
		{
			SavedBoard(8, Piece(1), Piece(1));
			Prefs(() => { PlayerPrefsManager.Level = 9; PlayerPrefsManager.Exp = Singleton<LevelManager>.Instance.Exp(9, 1) - 1; });
			Start();
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(3);
			var slider = Find("Canvas/GameInfo/SliderExp").GetComponent<UnityEngine.UI.Slider>();
			Assert.Equal("LV10", TextOf("Canvas/GameInfo/TextLevel"));
			// Reads the left, middle and right exp labels in that order.
			Assert.Equal(new[] { "", "最大值", "" }, new[] { "Left", "Mid", "Right" }.Select(s => TextOf("Canvas/GameInfo/TextExp" + s)));
			Assert.Equal(slider.maxValue, slider.value);
			Assert.Equal(0, PlayerPrefsManager.Exp);
		}

		/// <summary>
		/// Pieces 1 to 5 plus a level-9 box leave no equal pair once the box opens. That must raise
		/// the no-move popup. Closing it must leave only the 9, so MoneyEarn equals Earn(9,1)
		/// alone.
		/// </summary>
		[Fact]
		public void AFullBoardWithNoPairShowsTheTipThatRemovesTheFiveLowest()
		{
			SavedBoard(1, Piece(1), Piece(2), Piece(3), Piece(4), Piece(5), BoxOf(9));
			Start();
			Tap(StandPath(5) + "/BoxSit/BoxPrefab(Clone)", 1);
			Assert.True(Shown("PopupNoMoreMove/MainGroup"));
			// The popup's first EventTriggerListener is used as its close control, and it is
			// tapped by its object name.
			var close = Find("PopupNoMoreMove/MainGroup").GetComponentsInChildren<EventTriggerListener>().First();
			Tap(close.gameObject.name, 1);
			Assert.Equal(new[] { 9 }, Cats().Select(c => c.Level).ToArray());
			Assert.Equal(Singleton<CatManager>.Instance.Earn(9, 1), PlayerPrefsManager.MoneyEarn);
			Assert.Equal(SystemTools.ToUnitString(PlayerPrefsManager.MoneyEarn), TextOf("Canvas/GameInfo/TextMoneyEarn"));
		}

		/// <summary>
		/// After a quit and a restart 95 seconds later, the piece and Exp must be back, the five
		/// empty stands must be filled with boxes and the back-earn popup must show.
		/// </summary>
		[Fact]
		public void QuitAndReturnRestoresTheBoardAndPaysForTimeAway()
		{
			SavedBoard(1, Piece(4), Empty, Empty, Empty, Empty, Empty);
			Prefs(() => { PlayerPrefsManager.Money = 100; PlayerPrefsManager.Exp = 3; });
			Start();
			Host.Quit();
			// Both leave and close times are moved back after the quit, so the restart sees 95
			// seconds of absence.
			Prefs(() => { PlayerPrefsManager.LeaveTime = DateTime.Now.AddSeconds(-95); PlayerPrefsManager.CloseTime = DateTime.Now.AddSeconds(-95); });
			Restart();
			Assert.Equal(4, CatOn(0).Level);
			Assert.Equal(3, PlayerPrefsManager.Exp);
			Assert.Equal(5, Boxes().Length);
			Assert.True(Shown("PopupBackEarn/MainGroup"));
		}

		/// <summary>
		/// A pause of 35 seconds must catch up three boxes without the back-earn popup. A later
		/// pause stamped 95 seconds back must show the popup.
		/// </summary>
		[Fact]
		public void PauseAndResumeCatchUpBoxesAndEarnings()
		{
			SavedBoard(1, Piece(4), Empty, Empty, Empty, Empty, Empty);
			Start();
			Host.Pause();
			var away = DateTime.Now.AddSeconds(-35);
			// PauseTime is set on the spawner by name, together with both saved times, so the
			// spawner and the earnings agree on 35 seconds away.
			Scenes.Set(Object.FindObjectOfType<SpawnBox>(), "PauseTime", away);
			PlayerPrefsManager.LeaveTime = PlayerPrefsManager.CloseTime = away;
			Host.Resume();
			Host.Run(0.5f);
			Assert.Equal(3, Boxes().Length);
			Assert.False(Shown("PopupBackEarn/MainGroup"));
			Host.Pause();
			// Only LeaveTime moves back on this second pause, and that change alone must bring up
			// the popup.
			PlayerPrefsManager.LeaveTime = DateTime.Now.AddSeconds(-95);
			Host.Resume();
			Host.Run(0.5f);
			Assert.True(Shown("PopupBackEarn/MainGroup"));
		}

		/// <summary>
		/// The first escape opens the quit popup, the second closes it and the third reopens it, so
		/// that its Yes button can be tapped and set Host.Quitting.
		/// </summary>
		[Fact]
		public void EscapeOpensAndClosesTheQuitPopupWhoseYesQuits()
		{
			SavedBoard(1, Piece(1));
			Start();
			Host.Execute("key escape", out _);
			Host.Run(0.2f);
			Assert.True(Shown("PopupQuitGame/MainGroup"));
			Host.Execute("key escape", out _);
			Host.Run(0.2f);
			Assert.False(Shown("PopupQuitGame/MainGroup"));
			Host.Execute("key escape", out _);
			Host.Run(0.2f);
			Tap("PopupQuitGame/MainGroup/ButtonYes");
			Assert.True(Host.Quitting);
		}

		/// <summary>
		/// Reloading scene 1 and repeating the same taps must not add subscribers to delegates that
		/// outlive the scene.
		/// </summary>
		[Fact]
		public void ReloadingTheGameSceneLeavesNoHandlerOfTheOldOne()
		{
			// Handlers on the plain managers and the static prefs events, which outlive a scene.
			const BindingFlags all = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
			// Lists every type whose direct base is Singleton<T>, together with its static
			// _instance, plus PlayerPrefsManager with no instance. For each delegate field it
			// writes "Type.field=n", where n is the invocation-list length or 0 when the field is
			// null. Instance fields are skipped while _instance is null.
			static string Handlers() => string.Join(",", typeof(GameSystem).Assembly.GetTypes()
				.Where(t => t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(Singleton<>))
				.Select(t => (type: t, instance: typeof(Singleton<>).MakeGenericType(t).GetField("_instance", all).GetValue(null)))
				.Append((type: typeof(PlayerPrefsManager), instance: null))
				.SelectMany(x => x.type.GetFields(all)
					.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsStatic || x.instance != null))
					.Select(f => x.type.Name + "." + f.Name + "=" + (((Delegate)f.GetValue(f.IsStatic ? null : x.instance))?.GetInvocationList().Length ?? 0))));
			SavedBoard(8, Piece(1));
			Start();
			// The apartment button is tapped twice before each snapshot, so both snapshots follow
			// the same actions.
			Tap("Canvas/PageClick/btnApartment", 0.5f);
			Tap("Canvas/PageClick/btnApartment", 0.5f);
			string before = Handlers();
			// Loads the scene directly, without a restart, so the singletons and static events
			// carry over.
			SceneManager.LoadScene(1);
			Host.Run(1.5f);
			Tap("Canvas/PageClick/btnApartment", 0.5f);
			Tap("Canvas/PageClick/btnApartment", 0.5f);
			Assert.Equal(before, Handlers());
		}

		[Fact]
		public void EachChangeToTheBoardIsSavedAndARestartBringsItBack()
		{
			// This local Shown hides the base helper. It writes each stand from the scene as its
			// piece level, "b" for a box child or "-" for empty, to compare with StandState, where
			// 2 means piece and 1 means box.
			string Shown() => string.Join(",", CatObjectGroup.Instance.CatStandList.Select(s => s.CatSit.GetComponentInChildren<Cat>()?.Level.ToString() ?? (s.BoxSit.childCount > 0 ? "b" : "-")));
			string Saved() => string.Join(",", PlayerPrefsManager.StandState.Select(s => s.State == 2 ? s.Level.ToString() : s.State == 1 ? "b" : "-"));
			// Checks that the scene and the saved state agree, then restarts and checks that the
			// scene rebuilt from the save still matches.
			void SavedAndRestored(string board)
			{
				Assert.Equal(board, Shown());
				Assert.Equal(board, Saved());
				Restart();
				Assert.Equal(board, Shown());
			}
			// Start is 2,2,1,1,box,box. Merging 0 onto 1 gives -,3,1,1,b,b. The two boxes then
			// open and empty their stands, a move gives 1,3,-,1,-,-, and auto-combine merges the
			// two 1s into 2,3,-,-,-,-.
			SavedBoard(6, Piece(2), Piece(2), Piece(1), Piece(1), BoxOf(1, 3), BoxOf(1, 4));
			Start();
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(0.1f);
			SavedAndRestored("-,3,1,1,b,b");
			Tap(StandPath(4) + "/BoxSit/BoxPrefab(Clone)", 2.5f);
			Tap("PopupOrnamentSlotBox/MainGroup/btnClose");
			SavedAndRestored("-,3,1,1,-,b");
			Tap(StandPath(5) + "/BoxSit/BoxPrefab(Clone)");
			Tap("PopupGoldBox/MainGroup/BtnReceive");
			SavedAndRestored("-,3,1,1,-,-");
			Host.Drag(StandPath(2) + "/CatSit/CatPrefab(Clone)", StandPath(0) + "/CatSit");
			// The pause comes straight after the drag with no time run, yet the moved piece must
			// already be saved.
			Host.Pause();
			SavedAndRestored("1,3,-,1,-,-");
			Tap("Canvas/PageClick/btnCombine", 0.5f);
			Tap("PopupAutoCombine/MainGroup/ButtonDoIt", 1);
			SavedAndRestored("2,3,-,-,-,-");

			Host.Quit();
			// A second board that runs into the no-move popup must save the single remaining 9.
			SavedBoard(1, Piece(1), Piece(2), Piece(3), Piece(4), Piece(5), BoxOf(9));
			Restart();
			Tap(StandPath(5) + "/BoxSit/BoxPrefab(Clone)", 1);
			Tap("PopupNoMoreMove/MainGroup/ButtonClose");
			SavedAndRestored("-,-,-,-,-,9");
			Host.Drag(StandPath(5) + "/CatSit/CatPrefab(Clone)", StandPath(0) + "/CatSit");
			// The restart follows the drag immediately, and the 9 must still come back on stand 0.
			Restart();
			Assert.Equal("9,-,-,-,-,-", Shown());
		}
	}
}
