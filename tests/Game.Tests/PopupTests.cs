// The board popups: each job from the start, through the Player's scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Each test first writes a saved game into the prefs file, then starts the Player's Host on
	/// it, then drives the board only by taps on object paths, and reads the results back from
	/// PlayerPrefsManager and the singletons.
	/// </summary>
	public class PopupTests : GameTest
	{
		/// <summary>
		/// Reads the progress counter of the daily open-box task, so a test can compare it before
		/// and after opening a box.
		/// </summary>
		static int OpenBoxTask() => Singleton<HDailyTaskManager>.Instance.GetState(HDailyTaskManager.Type.OpenBox).conditionValue;

		[Fact]
		public void ShopBuyPaysCountsAndPutsABoxOnAnEmptyStand()
		{
			// Max level 6, a level-1 piece (State 2) on stand 0 and stand 1 empty, so the bought
			// box has a free stand to land on.
			SavedBoard(6, Piece(1), Empty);
			// Money is written in a second Prefs pass on the same file, before Start reads it.
			Prefs(() => PlayerPrefsManager.Money = 1000);
			Start();
			Tap("Canvas/PageClick/ButtonShop", 0.5f);
			// The price is read before the tap, so the money check compares against what this
			// purchase should cost.
			float price = Singleton<CatManager>.Instance.Cost(3, 1);
			Tap("PopupShop/MainGroup/ElementParent/ShopElement_3", 0.5f);
			// The last argument compares to one decimal place, so float rounding in the price does
			// not fail the check.
			Assert.Equal(1000 - price, PlayerPrefsManager.Money, 1);
			Assert.Equal(1, PlayerPrefsManager.BuyCatsTimes);
			// ShopElement_3 is counted at index 2 of BuyTimes.
			Assert.Equal(1, PlayerPrefsManager.BuyTimes[2]);
			Assert.Equal(3, Assert.Single(Boxes()).SpawnLevel);

			// The discount and its video cooldown go on after a restart.
			Tap("PopupShop/MainGroup/ButtonDiscount", 0.5f);
			// Restart quits, clears every static and starts a new Host on the same prefs file, so
			// the cooldowns below can only come from what was saved.
			Restart();
			// The ranges leave room for the seconds of frames run between the tap and the check.
			Assert.InRange(SingletonMono<GameSystem>.Instance.ShopDiscountTime, 290, 300);
			Assert.InRange(SingletonMono<GameSystem>.Instance.ShopDiscountVideoTime, 7190, 7200);
		}

		[Fact]
		public void UpgradeRaisesBoxLevelAndLowersSpawnTime()
		{
			// Pieces of level 1 and 3 on stands 0 and 1, so raising the box level to 2 has a lower
			// piece to lift.
			SavedBoard(8, Piece(1), Piece(3));
			Start();
			int spawnTime = PlayerPrefsManager.SpawnTime;
			Tap("Canvas/PageClick/ButtonUpgrade", 0.5f);
			Tap("PopupUpgradeBox/MainGroup/ButtonBoxFree", 0.5f);
			Assert.Equal(2, PlayerPrefsManager.MinLevel);
			// The level-1 piece on stand 0 is lifted to the new minimum level 2.
			Assert.Equal(2, CatOn(0).Level);
			Assert.True(SingletonMono<GameSystem>.Instance.UpgradeCatLevelVideoTime > 0);
			Tap("PopupUpgradeBox/MainGroup/ButtonSpawnVideo", 0.2f);
			Assert.Equal(spawnTime - 1, PlayerPrefsManager.SpawnTime);
			Assert.True(SingletonMono<GameSystem>.Instance.UpgradeSpawnTime > 0);

			// Each cooldown comes back under its own name after a restart.
			Tap("PopupUpgradeBox/MainGroup/ButtonSpawnFree", 0.2f);
			Restart();
			var game = SingletonMono<GameSystem>.Instance;
			Assert.InRange(game.UpgradeCatLevelVideoTime, 7190, 7200);
			// The box-level tap set UpgradeCatLevelVideoTime, not UpgradeCatLevelTime, so the
			// latter still reads 0 after the restart.
			Assert.Equal(0, game.UpgradeCatLevelTime);
			Assert.InRange(game.UpgradeSpawnTime, 110, 120);
			Assert.InRange(game.UpgradeSpawnVideoTime, 7190, 7200);
		}

		[Fact]
		public void FirstLotterySpinPaysTheOrnament()
		{
			SavedBoard(8, Piece(1), Empty);
			// Both flags are set so the popup offers the free first spin.
			Prefs(() => { PlayerPrefsManager.GainDialFirstReward = true; PlayerPrefsManager.DialButtonFreeActive = true; });
			Start();
			Tap("Canvas/PageClick/ButtonLuckyDraw", 0.5f);
			// The ornament id is read once the popup is open and must already be chosen, that is,
			// greater than zero.
			int ornament = PlayerPrefsManager.LastLotteryOrnamentID;
			Assert.True(ornament > 0);
			// 2.5 seconds of frames give the spin time to end and pay.
			Tap("PopupLuckyDraw/MainGroup/ButtonFree", 2.5f);
			Assert.True(Singleton<OrnamentManager>.Instance.IsOwned(ornament));
			Assert.Equal(1, PlayerPrefsManager.LuckyDrawNumber);
			Assert.False(PlayerPrefsManager.DialButtonFreeActive);
		}

		[Fact]
		public void SlotBoxOpensATypeOneBoxIntoItsPiece()
		{
			// BoxOf(4, 1) puts a type-1 box holding a level-4 piece on stand 0 (State 1).
			SavedBoard(6, BoxOf(4, 1), Piece(1));
			Start();
			// StandPath(0) gives "CatStand_Default_1"; stands 0 to 5 are Default_1 to Default_6,
			// and stand 6 becomes "Level_2".
			Tap(StandPath(0) + "/BoxSit/BoxPrefab(Clone)", 2.5f);
			Assert.Empty(Boxes());
			Assert.Equal(4, CatOn(0).Level);
			Assert.Equal(1, PlayerPrefsManager.OpenBoxTimes);
			// State 2 is the piece state, the same one Piece writes.
			Assert.Equal(2, PlayerPrefsManager.StandState[0].State);
		}

		[Fact]
		public void BackgroundUnlocksForAVideoAndSwitches()
		{
			SavedBoard(6, Piece(1));
			Start();
			Tap("Canvas/PageClick/btnReplaceBG", 0.5f);
			// The first tap on a locked background unlocks it for a video; only the second tap
			// selects it.
			Tap("Background_Summer", 0.2f);
			Assert.True(Singleton<HBGManager>.Instance.IsBackgroundEnable(1));
			Tap("Background_Summer", 0.2f);
			Assert.Equal(1, Singleton<HBGManager>.Instance.GetCurrentBackground());
			Assert.True(Shown("Background_Summer/Selected"));
		}

		[Fact]
		public void AutoCombineTimeIsRestoredOnRestart()
		{
			SavedBoard(6, Piece(1));
			Start();
			Tap("Canvas/PageClick/btnCombine", 0.5f);
			Tap("PopupAutoCombine/MainGroup/ButtonDoIt", 0.2f);
			int time = SingletonMono<GameSystem>.Instance.AutoCombineTime;
			Assert.True(time > 0);
			Restart();
			// The restart runs frames, so the saved time may have dropped by up to three seconds
			// but must not grow.
			Assert.InRange(SingletonMono<GameSystem>.Instance.AutoCombineTime, time - 3, time);
		}

		[Fact]
		public void OrnamentSlotBoxPaysItsOrnamentsAndCountsTheOpening()
		{
			// A type-3 box opens the ornament slot popup instead of giving a piece.
			SavedBoard(6, BoxOf(1, 3), Piece(1));
			Start();
			int opened = OpenBoxTask();
			Tap(StandPath(0) + "/BoxSit/BoxPrefab(Clone)", 2.5f);
			Tap("PopupOrnamentSlotBox/MainGroup/btnPlay", 2.5f);
			Tap("PopupOrnamentSlotBox/MainGroup/btnClose");
			Assert.Empty(Boxes());
			var ornaments = Singleton<OrnamentManager>.Instance;
			// Sums the owned counts over every ornament id; a missing ornament counts as 0.
			Assert.Equal(2, ornaments.ornamentIds.Sum(id => ornaments.GetOwnedOrnament(id)?.totalCount ?? 0));
			Assert.Equal(opened + 1, OpenBoxTask());
		}

		[Fact]
		public void OrnamentSlotBoxOffersNoVideoSpinWhenTheDrawFillsTheLastOrnament()
		{
			// Ornaments 1 to 10 (up to piece 5) at their top (rare 6 at 6, the others at 15) but 9 at 14.
			SavedBoard(5, BoxOf(1, 3), Piece(1));
			Prefs(() => PlayerPrefsManager.Ornament = JsonUtility.ToJson(new AllOwnedOrnament { all = Enumerable.Range(1, 10).Select(id => new OwnedOrnament { id = id, totalCount = id == 6 ? 6 : id == 9 ? 14 : 15 }).ToList() }));
			Start();
			Tap(StandPath(0) + "/BoxSit/BoxPrefab(Clone)", 2.5f);
			// The draw shown is ornament 9, the one still short of its top.
			Assert.Equal(Singleton<OrnamentManager>.Instance.GetOrnament(9).name, TextOf("PopupOrnamentSlotBox/MainGroup/txtName"));
			Assert.False(Shown("PopupOrnamentSlotBox/MainGroup/btnPlay"));
		}

		[Fact]
		public void GoldBoxPaysForAVideoAndReachesTheDailyLimit()
		{
			SavedBoard(13, BoxOf(1, 4), Piece(1));
			// Two gold boxes already taken today, so the tip and the count below start from 2.
			Prefs(() => PlayerPrefsManager.AdShareState = JsonUtility.ToJson(new HAdShareState { countGoldBox = 2, timeGoldBox = DateTimeUtil.FromDateTime(DateTime.Now) }));
			Start();
			Tap(StandPath(0) + "/BoxSit/BoxPrefab(Clone)");
			Assert.Equal(HLocalizationManager.Localize("gold_box_tip", 2, 3), Find("PopupGoldBox/MainGroup/txtTip").GetComponent<UnityEngine.UI.Text>().text);
			float money = PlayerPrefsManager.Money;
			Tap("PopupGoldBox/MainGroup/BtnReceive");
			Assert.Empty(Boxes());
			Assert.False(Shown("PopupGoldBox/MainGroup"));
			// The payout must lie between 1200 and 3600 times MoneyEarn, with 10 of slack.
			Assert.InRange(PlayerPrefsManager.Money - money, 1200 * PlayerPrefsManager.MoneyEarn, 3600 * PlayerPrefsManager.MoneyEarn + 10);
			Assert.Equal(3, Singleton<HAdShareStateManager>.Instance.state.countGoldBox);
			Assert.False(Singleton<HAdShareStateManager>.Instance.IsSpawnGoldBoxEnable());
		}

		[Fact]
		public void GoldBoxLimitTurnsOverWithTheDay()
		{
			SavedBoard(13, Piece(1));
			// Three boxes dated yesterday: a new day has begun, so the limit must let a box spawn
			// again.
			Prefs(() => PlayerPrefsManager.AdShareState = JsonUtility.ToJson(new HAdShareState { countGoldBox = 3, timeGoldBox = DateTimeUtil.FromDateTime(DateTime.Now.AddDays(-1)) }));
			Start();
			var limits = Singleton<HAdShareStateManager>.Instance;
			Assert.True(limits.IsSpawnGoldBoxEnable());
			limits.ReceiveGoldBox();
			Assert.Equal(1, limits.state.countGoldBox);
			Assert.False(limits.IsSpawnGoldBoxEnable());
		}

		[Fact]
		public void DailyVideoFromTheMenuKeepsItsClaimAndPaysALuxuryBoxOnceADay()
		{
			SavedBoard(9, Piece(1), Empty);
			// With randDailyVideo set to 90 the popup shows by itself at the start.
			Prefs(() => PlayerPrefsManager.AdShareState = JsonUtility.ToJson(new HAdShareState { randDailyVideo = 90 }));
			Start();
			Assert.True(Shown("PopupDailyVideo/MainGroup"));
			Tap("PopupDailyVideo/MainGroup/BtnClose");
			Tap("Canvas/MenuButton/btnDailyVideo");
			Tap("PopupDailyVideo/MainGroup/btnWatch", 0.5f);
			// After the video was watched, the next start must not open the popup by itself.
			Restart();
			Assert.False(Shown("PopupDailyVideo/MainGroup"));
			Tap("Canvas/MenuButton/btnDailyVideo");
			float money = PlayerPrefsManager.Money;
			Tap("PopupDailyVideo/MainGroup/btnReceive");
			var box = Assert.Single(Boxes());
			// The claim puts a type-2 box holding a level-1 piece on the empty stand.
			Assert.Equal((2, 1), (box.BoxType, box.SpawnLevel));
			Assert.InRange(PlayerPrefsManager.Money - money, 3000 * PlayerPrefsManager.MoneyEarn, 3000 * PlayerPrefsManager.MoneyEarn + 10);
			Assert.False(Shown("Canvas/MenuButton/btnDailyVideo"));
			Assert.False(Singleton<HAdShareStateManager>.Instance.IsDailyVideoEnable());
		}

		[Fact]
		public void DailyVideoClaimWaitsForAFreeStand()
		{
			// Enumerable.Range(1, 6).Select(Piece) fills stands 0 to 5 with pieces of levels 1 to
			// 6, leaving no free stand.
			SavedBoard(9, Enumerable.Range(1, 6).Select(Piece).ToArray());
			// The video counts as watched already, so the popup offers the claim at once.
			Prefs(() => PlayerPrefsManager.AdShareState = JsonUtility.ToJson(new HAdShareState { watchedDailyVideo = true, randDailyVideo = 10 }));
			Start();
			Tap("Canvas/MenuButton/btnDailyVideo");
			Tap("PopupDailyVideo/MainGroup/btnReceive");
			Assert.True(Shown("PopupNotEnoughLand/MainGroup"));
			Assert.True(Shown("PopupDailyVideo/MainGroup"));
			Assert.Empty(Boxes());
			Assert.True(Singleton<HAdShareStateManager>.Instance.state.watchedDailyVideo);
		}
	}
}
