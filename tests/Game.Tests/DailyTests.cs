// Daily sign-in, daily tasks, achievements and the daily share: each job from the
// start, through the Player's scene. A "next day" is a saved state stamped yesterday.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each fact builds saved daily states, starts the scene, and checks the claims and the menu
	/// marks through taps.
	/// </summary>
	public class DailyTests : GameTest
	{
		/// <summary>
		/// A DateTimeUtil stamp for one day ago, used to make a saved daily state look as if it
		/// came from the previous day.
		/// </summary>
		static int Yesterday => DateTimeUtil.FromDateTime(DateTime.Now.AddDays(-1));
		static bool Enabled<T>(string path) where T : Behaviour => Find(path).GetComponent<T>().enabled;
		static bool Interactable(string path) => Find(path).GetComponent<Selectable>().interactable;

		/// <summary>
		/// A sign-in ending at day 7 yesterday must wrap to day 1. The hand shows until the popup
		/// opens, and claiming pays MoneyEarn × 600 and clears every mark.
		/// </summary>
		[Fact]
		public void SignInAfterDaySevenClaimsDayOneAndClosesTheHand()
		{
			SavedBoard(8, Piece(3));
			Prefs(() => PlayerPrefsManager.DailySign = JsonUtility.ToJson(new HDailySignState { day = 7, time = Yesterday }));
			Start();
			Assert.True(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.True(Enabled<Image>("Canvas/MenuButton/btnDailySign/imgDailySignTip"));
			Tap("Canvas/MenuButton/btnDailySign", 0.5f);
			Assert.False(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.True(Interactable("PopupDailySign/MainGroup/items_0/btnItem"));
			float money = PlayerPrefsManager.Money;
			Tap("PopupDailySign/MainGroup/items_0/btnItem");
			Assert.Equal(1, JsonUtility.FromJson<HDailySignState>(PlayerPrefsManager.DailySign).day);
			Assert.True(PlayerPrefsManager.Money > money);
			Assert.Equal(money + PlayerPrefsManager.MoneyEarn * 600, PlayerPrefsManager.Money, 1);
			Assert.True(Enabled<Image>("PopupDailySign/MainGroup/items_0/imgReceived"));
			Assert.False(Interactable("PopupDailySign/MainGroup/btnReceive"));
			Assert.False(Enabled<Image>("Canvas/MenuButton/btnDailySign/imgDailySignTip"));
		}

		/// <summary>
		/// Yesterday's completed OpenBox task must be reset. Opening a box, merging two 8s and the
		/// level-up from exp one short then give progress 1/10, 1/1 and 1/1.
		/// </summary>
		[Fact]
		public void DailyTasksResetOnANewDayAdvanceAndPayDoubleForTheAd()
		{
			SavedBoard(8, Piece(8), Piece(8), BoxOf(2, 3));
			Prefs(() =>
			{
				PlayerPrefsManager.Exp = Singleton<LevelManager>.Instance.Exp(1, 1) - 1;
				PlayerPrefsManager.DailyTask = JsonUtility.ToJson(new HAllDailyTaskState { time = Yesterday, all = new List<HDailyTaskState> {
					new HDailyTaskState { type = HDailyTaskManager.Type.OpenBox, level = 1, conditionValue = 10, isComplete = true } } });
			});
			Start();
			Assert.False(Enabled<Image>("Canvas/MenuButton/btnDailyTask/imgDailyTaskTip"));
			Tap(StandPath(2) + "/BoxSit/BoxPrefab(Clone)", 2.5f);
			Tap("PopupOrnamentSlotBox/MainGroup/btnClose");
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(3);
			Assert.Equal(2, PlayerPrefsManager.Level);
			Assert.True(Enabled<Image>("Canvas/MenuButton/btnDailyTask/imgDailyTaskTip"));
			Tap("Canvas/MenuButton/btnDailyTask", 0.5f);
			Assert.Equal(new[] { "1/10", "1/1", "1/1" }, Enumerable.Range(0, 3).Select(i => TextOf("PopupDailyTask/MainGroup/elements_" + i + "/txtProgress")));
			// The reward is read before each claim. The ad path must pay between 2× and 2.5× that
			// reward, and closing without the ad must pay between 1× and 1.5× it.
			float reward = Singleton<HDailyTaskManager>.Instance.GetState(HDailyTaskManager.Type.UnlockAdvanceCat).reward, money = PlayerPrefsManager.Money;
			Tap("PopupDailyTask/MainGroup/elements_2/btnReceive");
			Tap("PopupDoubleReward/MainGroup/btnVideo");
			Assert.InRange(PlayerPrefsManager.Money - money, 2 * reward, 2.5f * reward);
			Assert.True(Enabled<Image>("PopupDailyTask/MainGroup/elements_2/imgReceived"));
			Assert.False(Interactable("PopupDailyTask/MainGroup/elements_2/btnReceive"));
			reward = Singleton<HDailyTaskManager>.Instance.GetState(HDailyTaskManager.Type.UnlockBoard).reward; money = PlayerPrefsManager.Money;
			Tap("PopupDailyTask/MainGroup/elements_1/btnReceive");
			Tap("PopupDoubleReward/MainGroup/BtnClose");
			Assert.InRange(PlayerPrefsManager.Money - money, reward, 1.5f * reward);
			// The menu mark must go out once both finished tasks are claimed, even though the
			// first task is still open.
			Assert.False(Enabled<Image>("Canvas/MenuButton/btnDailyTask/imgDailyTaskTip"));
		}

		[Fact]
		public void AchievementRowsAdvanceAndATierPaysItsOrnamentTwiceForTheAd()
		{
			SavedBoard(6, Piece(6), Piece(6), BoxOf(1));
			// The large money balance makes the shop purchase affordable, and the exp one short
			// makes the merge level up, so every achievement row gets some progress.
			Prefs(() => { PlayerPrefsManager.Money = 1e6f; PlayerPrefsManager.Exp = Singleton<LevelManager>.Instance.Exp(1, 1) - 1; });
			Start();
			var mark = Find("ImageExclamationAchievement").GetComponent<RectTransform>();
			Tap("ButtonSpawnBox");
			Tap(StandPath(2) + "/BoxSit/BoxPrefab(Clone)", 0.5f);
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(3);
			Tap("Canvas/PageClick/ButtonShop", 0.5f);
			Tap("PopupShop/MainGroup/ElementParent/ShopElement_1", 0.5f);
			Tap("ButtonAlbum", 0.5f);
			Tap("PopupPhotoBook/MainGroup/AchievementButton", 0.5f);
			Assert.Equal(new[] { "1/10", "2/3", "1/1", "1/10", "1/10", "5/5" },
				Enumerable.Range(0, 6).Select(i => TextOf("PopupAchievement/MainGroup/AchievementElementArray_" + i + "/TextProgress")));
			// The exclamation mark is visible while its x is below 10000, and sits at exactly
			// 10000 once nothing is left to claim.
			Assert.True(mark.anchoredPosition.x < 10000);
			// Row 2's ornament reward is read before claiming. Taking it with the ad must give
			// that ornament a totalCount of 2 and move the row to its next tier at 1/10.
			int award = Singleton<AchievementManager>.Instance.Award1(3, 1);
			Tap("AchievementElementArray_2/ButtonReward");
			Tap("PopupDoubleReward/MainGroup/btnVideo");
			Assert.Equal(2, Singleton<OrnamentManager>.Instance.GetOwnedOrnament(award).totalCount);
			Assert.False(Shown("AchievementElementArray_2/ButtonReward"));
			Assert.Equal("1/10", TextOf("AchievementElementArray_2/TextProgress"));
			Tap("AchievementElementArray_5/ButtonReward");
			Tap("PopupDoubleReward/MainGroup/BtnClose");
			// Claiming row 5 without the ad must give its ornament a totalCount of 1.
			Assert.Equal(1, Singleton<OrnamentManager>.Instance.GetOwnedOrnament(Singleton<AchievementManager>.Instance.Award1(6, 1)).totalCount);
			Tap("PopupAchievement/MainGroup/ButtonClose");
			Assert.Equal(10000, mark.anchoredPosition.x);
		}

		/// <summary>
		/// The daily share menu button is shown, and the normal share button is hidden, until the
		/// daily share is paid.
		/// </summary>
		[Fact]
		public void DailySharePaysOnceAfterTheShare()
		{
			SavedBoard(8, Piece(3));
			Start();
			Assert.False(Shown("Canvas/MenuButton/btnNormalShare"));
			Tap("Canvas/MenuButton/btnDailyShare", 0.5f);
			Assert.False(Shown("PopupDailyShare/MainGroup/btnReceive"));
			var shot = Application.persistentDataPath + "/ScreenShot.png";
			// The old screenshot is deleted so that its existence afterwards proves the share
			// wrote it.
			System.IO.File.Delete(shot);
			Tap("PopupDailyShare/MainGroup/btnShare", 1);
			Assert.True(System.IO.File.Exists(shot));
			float money = PlayerPrefsManager.Money;
			Tap("PopupDailyShare/MainGroup/btnReceive", 0.5f);
			// The share pays between 1200 and 3000 times MoneyEarn, with one extra unit of slack.
			Assert.InRange(PlayerPrefsManager.Money - money, PlayerPrefsManager.MoneyEarn * 1200, PlayerPrefsManager.MoneyEarn * 3000 + 1);
			Assert.False(Shown("PopupDailyShare/MainGroup"));
			Assert.False(Shown("Canvas/MenuButton/btnDailyShare"));
			Assert.True(Shown("Canvas/MenuButton/btnNormalShare"));
		}

		/// <summary>
		/// After claiming once and restarting on the same day, the hand stays hidden and both claim
		/// buttons are disabled, while day 1 stays saved.
		/// </summary>
		[Fact]
		public void SignInPaysOnceADayAndTheHandShowsOnce()
		{
			SavedBoard(8, Piece(3));
			Start();
			Tap("Canvas/MenuButton/btnDailySign", 0.5f);
			Tap("PopupDailySign/MainGroup/btnReceive");
			Restart();
			Assert.False(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.False(Enabled<Image>("Canvas/MenuButton/btnDailySign/imgDailySignTip"));
			Tap("Canvas/MenuButton/btnDailySign", 0.5f);
			Assert.False(Interactable("PopupDailySign/MainGroup/btnReceive"));
			Assert.False(Interactable("PopupDailySign/MainGroup/items_0/btnItem"));
			Assert.True(Enabled<Image>("PopupDailySign/MainGroup/items_0/imgReceived"));
			Assert.Equal(1, JsonUtility.FromJson<HDailySignState>(PlayerPrefsManager.DailySign).day);
		}

		/// <summary>
		/// Day 2 yesterday makes today day 3. Its claim leaves money unchanged to one decimal and
		/// must leave exactly one ornament id from 1 to 60 owned.
		/// </summary>
		[Fact]
		public void SignInDayThreePaysAnOrnamentWhileOneCanLevelUp()
		{
			SavedBoard(8, Piece(3));
			Prefs(() => PlayerPrefsManager.DailySign = JsonUtility.ToJson(new HDailySignState { day = 2, time = Yesterday }));
			Start();
			Tap("Canvas/MenuButton/btnDailySign", 0.5f);
			float money = PlayerPrefsManager.Money;
			Tap("PopupDailySign/MainGroup/items_2/btnItem");
			Assert.Equal(money, PlayerPrefsManager.Money, 1);
			Assert.Equal(1, Enumerable.Range(1, 60).Count(Singleton<OrnamentManager>.Instance.IsOwned));
		}

		/// <summary>
		/// The box opening counts toward task 0 and survives the restart as 1/10. Merging two 2s
		/// must leave task 2 at 0/1.
		/// </summary>
		[Fact]
		public void TaskProgressKeepsOverARestartAndOnlyTheTargetMergeCounts()
		{
			SavedBoard(8, Piece(2), Piece(2), BoxOf(1, 3));
			Start();
			Tap(StandPath(2) + "/BoxSit/BoxPrefab(Clone)", 2.5f);
			Tap("PopupOrnamentSlotBox/MainGroup/btnClose");
			Host.Drag(StandPath(0) + "/CatSit/CatPrefab(Clone)", StandPath(1) + "/CatSit");
			Host.Run(1.5f);
			Restart();
			Tap("Canvas/MenuButton/btnDailyTask", 0.5f);
			Assert.Equal("1/10", TextOf("PopupDailyTask/MainGroup/elements_0/txtProgress"));
			Assert.Equal("0/1", TextOf("PopupDailyTask/MainGroup/elements_2/txtProgress"));
			Assert.False(Enabled<Image>("Canvas/MenuButton/btnDailyTask/imgDailyTaskTip"));
		}

		/// <summary>
		/// At level 30, task 2 is hidden. After the task popup closes, a box tap must reach the
		/// board again and open the box.
		/// </summary>
		[Fact]
		public void TasksPastTheirLimitAreHiddenAndClosingGivesTheBoardBack()
		{
			SavedBoard(30, Piece(1), BoxOf(1));
			Start();
			Tap("Canvas/MenuButton/btnDailyTask", 0.5f);
			Assert.True(Shown("PopupDailyTask/MainGroup/elements_0"));
			Assert.False(Shown("PopupDailyTask/MainGroup/elements_2"));
			Tap("PopupDailyTask/MainGroup/btnClose");
			Tap(StandPath(1) + "/BoxSit/BoxPrefab(Clone)", 0.5f);
			Assert.Empty(Boxes());
		}

		/// <summary>
		/// Four claims on row 5 must hand out ornaments 2, 4, 6 and 8 in order, then show the row
		/// as finished at 30/30 with no reward button.
		/// </summary>
		[Fact]
		public void AchievementTiersAreClaimedInOrderUntilTheRowIsFinished()
		{
			SavedBoard(30, Piece(1));
			Start();
			Tap("ButtonAlbum", 0.5f);
			Tap("PopupPhotoBook/MainGroup/AchievementButton", 0.5f);
			for (int tier = 0; tier < 4; tier++)
			{
				Tap("AchievementElementArray_5/ButtonReward");
				Tap("PopupDoubleReward/MainGroup/BtnClose");
			}
			Assert.Equal(new[] { 2, 4, 6, 8 }, Enumerable.Range(1, 60).Where(Singleton<OrnamentManager>.Instance.IsOwned));
			Assert.True(Shown("AchievementElementArray_5/ImageFinish"));
			Assert.False(Shown("AchievementElementArray_5/ButtonReward"));
			Assert.Equal("30/30", TextOf("AchievementElementArray_5/TextProgress"));
		}

		[Fact]
		public void ASharedButUnpaidDailyShareIsStillOfferedAfterARestartWithTheSameAmount()
		{
			SavedBoard(8, Piece(3));
			Start();
			Tap("Canvas/MenuButton/btnDailyShare", 0.5f);
			// The offered amount is read before sharing, so that after the restart it can be
			// compared with what the receive-only popup shows.
			string count = TextOf("PopupDailyShare/MainGroup/txtCount");
			Tap("PopupDailyShare/MainGroup/btnShare", 1);
			Tap("PopupDailyShare/MainGroup/BtnClose");
			Restart();
			Tap("Canvas/MenuButton/btnDailyShare", 0.5f);
			Assert.True(Shown("PopupDailyShare/MainGroup/btnReceive"));
			Assert.False(Shown("PopupDailyShare/MainGroup/btnShare"));
			Assert.Equal(count, TextOf("PopupDailyShare/MainGroup/txtCount"));
		}
	}
}
