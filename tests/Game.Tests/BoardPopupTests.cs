// The board's own popups: options, double money, auto-combine, offline earnings and the
// new-piece chain, each from the start through the Player's scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Each test writes a saved board, starts the Player, taps popups by scene path with frames
	/// after each tap, then checks prefs, private fields and what is shown.
	/// </summary>
	public class BoardPopupTests : GameTest
	{
		/// <summary>
		/// Read on every use, so after Restart it yields the new run's instance, not the one the
		/// static reset cleared.
		/// </summary>
		static GameSystem System => SingletonMono<GameSystem>.Instance;

		/// <summary>What the offline popup shows: a fifth of the saved earn rate for the 600 s away.</summary>
		static float BackEarn()
		{
			// The true argument lets the search return the popup even while it is inactive.
			float earn = Field<float>(Object.FindObjectOfType<PopupBackEarn>(true), "Earn");
			// Example: at a saved earn rate of 10, 600 s away gives 0.2 × 10 × 600 = 1200, a ratio
			// of 600; the upper bound allows for time passing before the start.
			Assert.InRange(earn / (0.2f * PlayerPrefsManager.MoneyEarn), 599.9f, 601.1f);
			Assert.Equal(SystemTools.ToUnitString(earn), TextOf("PopupBackEarn/MainGroup/TextGet"));
			return earn;
		}

		[Fact]
		public void OptionsMuteSwapsTheIconsAndKeepsThemAcrossARestart()
		{
			SavedBoard(6, Piece(1));
			Start();
			Tap("Canvas/PageClick/ButtonOptions", 0.5f);
			Assert.True(Shown("PopupOption/MainGroup"));
			var option = Object.FindObjectOfType<PopupOption>(true);
			// Index 1 is the muted icon; one tap on each button must switch both images to it.
			var muted = Field<Sprite[]>(option, "SpriteBGM")[1];
			Tap("PopupOption/MainGroup/ButtonBGM");
			Tap("PopupOption/MainGroup/ButtonSound");
			Assert.True(PlayerPrefsManager.IsMuteBGM && PlayerPrefsManager.IsMuteSound);
			Assert.Same(muted, Field<Image>(option, "ImageBGM").sprite);
			Assert.Same(Field<Sprite[]>(option, "SpriteSound")[1], Field<Image>(option, "ImageSound").sprite);
			Tap("PopupOption/MainGroup/ButtonRestorePurchase");
			Tap("PopupOption/MainGroup/btnVerifyID", 0.5f);
			Assert.True(Shown("PopupVerifyID/MainGroup"));
			// The new run reads only the prefs file, so the muted icon and muted BGM source must
			// have been saved.
			Restart();
			option = Object.FindObjectOfType<PopupOption>(true);
			Assert.Same(Field<Sprite[]>(option, "SpriteBGM")[1], Field<Image>(option, "ImageBGM").sprite);
			Assert.True(Field<AudioSource>(MusicManager.Instance, "BGM").mute);
		}

		[Fact]
		public void VerifyIDTipsAnEmptyFieldThenHidesTheVerifyButtonForGood()
		{
			SavedBoard(6, Piece(1));
			Start();
			Tap("Canvas/PageClick/ButtonOptions", 0.5f);
			Tap("PopupOption/MainGroup/btnVerifyID", 0.5f);
			const string page = "PopupVerifyID/MainGroup/";
			// Only the name is filled, so OK must raise the empty-field tip and stay visible.
			Find(page + "inputName").GetComponent<InputField>().text = "Li Lei";
			Tap(page + "BtnOK");
			Assert.Equal(HLocalizationManager.Localize("verify_id_empty"), TextOf("PopupFloatingTips/MainGroup/txtContent"));
			Assert.True(Shown(page + "BtnOK"));
			// With both fields filled, OK hides and the verify button stays gone from options,
			// even after a restart.
			Find(page + "inputID").GetComponent<InputField>().text = "110101199001011234";
			Tap(page + "BtnOK");
			Assert.False(Shown(page + "BtnOK"));
			Tap("Canvas/PageClick/ButtonOptions", 0.5f);
			Assert.False(Shown("PopupOption/MainGroup/btnVerifyID"));
			Restart();
			Tap("Canvas/PageClick/ButtonOptions", 0.5f);
			Assert.True(Shown("PopupOption/MainGroup"));
			Assert.False(Shown("PopupOption/MainGroup/btnVerifyID"));
		}

		[Fact]
		public void DoubleMoneyAdStartsTheBoostThatPaysDoubleAndOutlivesARestart()
		{
			SavedBoard(6, Piece(3));
			Start();
			Tap("Canvas/PageClick/ButtonDoubleMoney", 0.5f);
			Tap("PopupDoubleMoney/MainGroup/ButtonDoIt", 0.5f);
			Assert.True(Shown("Popup2XMoneyActive/MainGroup"));
			// The boost starts at 1800 s; the range allows one tick during the half second of
			// frames.
			Assert.InRange(System.DoubleMoneyTime, 1799, 1800);
			Assert.Equal(SystemTools.TimeString(System.DoubleMoneyTime), TextOf("PopupDoubleMoney/MainGroup/TextRemainTime"));
			// The slider holds remaining time over 7200, for example 1800 / 7200 = 0.25, compared
			// to three decimals.
			Assert.Equal(System.DoubleMoneyTime / 7200f, Field<Slider>(Object.FindObjectOfType<PopupDoubleMoney>(true), "SliderTime").value, 3);
			Assert.False(Find("PopupDoubleMoney/MainGroup/ButtonDoIt").GetComponent<Button>().enabled);
			float money = PlayerPrefsManager.Money;
			// Three seconds with one level 3 piece should pay 2 × 3 times Earn(3, 1), to one
			// decimal.
			Host.Run(3.1f);
			Assert.Equal(money + 2 * 3 * Singleton<CatManager>.Instance.Earn(3, 1), PlayerPrefsManager.Money, 1);
			int left = System.DoubleMoneyTime;
			Restart();
			Assert.InRange(System.DoubleMoneyTime, left - 3, left);
		}

		[Fact]
		public void AutoCombineAdMergesEqualPiecesByThemselves()
		{
			// The two level 2 pieces merge into a 3, leaving levels 1 and 3.
			SavedBoard(6, Piece(2), Piece(1), Piece(2));
			Start();
			Tap("Canvas/PageClick/btnCombine", 0.5f);
			Tap("PopupAutoCombine/MainGroup/ButtonDoIt", 0.2f);
			Assert.Equal(HLocalizationManager.Localize("cat_autocombine_start_tip"), Field<Text>(Object.FindObjectOfType<PopupAlertTips>(true), "_txtContent").text);
			Assert.True(Shown("PopupAlertTips/MainGroup"));
			Host.Run(3);
			Assert.Equal(new[] { 1, 3 }, Object.FindObjectsOfType<Cat>().Select(c => c.Level).OrderBy(l => l).ToArray());
		}

		[Fact]
		public void OfflineEarningsSinglePaysTheBaseAndTheAdDoublesIt()
		{
			SavedBoard(6, Piece(1));
			Prefs(() => PlayerPrefsManager.LeaveTime = PlayerPrefsManager.CloseTime = DateTime.Now.AddSeconds(-600));
			// One furniture item with a cat assigned gives a heart count above zero, which the ad
			// must double along with the money.
			Prefs(() => PlayerPrefsManager.Apartment = JsonUtility.ToJson(new HApartmentState { furnitures = new System.Collections.Generic.List<HFurnitureStateItem> { new HFurnitureStateItem { id = 1, catId = 5 } } }));
			Start();
			float earn = BackEarn();
			// The base amount is paid as soon as the popup opens, before any button.
			Assert.Equal(earn, PlayerPrefsManager.Money, 1);
			int hearts = Singleton<HApartmentManager>.Instance.heart;
			Assert.True(hearts > 0);
			Tap("PopupBackEarn/MainGroup/ButtonWatch", 0.5f);
			Assert.Equal(2 * earn, PlayerPrefsManager.Money, 1);
			Assert.Equal(2 * hearts, Singleton<HApartmentManager>.Instance.heart);
			Assert.True(Shown("PopupBackEarnDoubleTips/MainGroup"));
			Assert.Equal(SystemTools.ToUnitString(2 * earn), TextOf("PopupBackEarnDoubleTips/MainGroup/TextGet"));
			Assert.Equal(SystemTools.ToUnitString(2 * hearts), TextOf("PopupBackEarnDoubleTips/MainGroup/txtHeart"));
		}

		[Fact]
		public void OfflineEarningsSingleKeepsTheBase()
		{
			SavedBoard(6, Piece(1));
			Prefs(() => PlayerPrefsManager.LeaveTime = PlayerPrefsManager.CloseTime = DateTime.Now.AddSeconds(-600));
			Start();
			float earn = BackEarn();
			// The single choice pays nothing more and closes the popup.
			Tap("PopupBackEarn/MainGroup/btnSingle", 0.5f);
			Assert.Equal(earn, PlayerPrefsManager.Money, 1);
			Assert.False(Shown("PopupBackEarn/MainGroup"));
		}

		[Fact]
		public void OfflineEarningsPayDoubleForTheBoostLeftAtLeaving()
		{
			SavedBoard(6, Piece(3));
			// With 1000 s of boost left and 600 s away, every second is doubled, so Seconds() is
			// near 2 × 600 = 1200.
			Prefs(() => { PlayerPrefsManager.DoubleMoneyTime = 1000; PlayerPrefsManager.LeaveTime = PlayerPrefsManager.CloseTime = DateTime.Now.AddSeconds(-600); });
			Start();
			// Turns the paid amount back into seconds at the base rate, so doubled seconds count
			// twice.
			float Seconds() => Field<float>(Object.FindObjectOfType<PopupBackEarn>(true), "Earn") / (0.2f * PlayerPrefsManager.MoneyEarn);
			Assert.InRange(Seconds(), 2 * 600, 2 * 601.1f);
			Host.Quit();
			// Now only 600 of 3600 s are boosted: 3000 plain plus 2 × 600 doubled gives 4200.
			Prefs(() => { PlayerPrefsManager.DoubleMoneyTime = 600; PlayerPrefsManager.LeaveTime = PlayerPrefsManager.CloseTime = DateTime.Now.AddSeconds(-3600); });
			Restart();
			Assert.InRange(Seconds(), 3000 + 2 * 600, 3001.1f + 2 * 600);
		}

		[Fact]
		public void NewPieceShowsItsSpriteAndNameThenTheShopTipsAtSixAndRateUsAtNine()
		{
			// Two level 5 pieces with top level 5, so merging them reaches a new top level 6.
			SavedBoard(5, Piece(5), Piece(5));
			Start();
			// Moves the piece on the first stand onto the second stand's seat; the run lets the
			// merge and popup finish.
			Host.Drag("CatStand_Default_1/CatSit/CatPrefab(Clone)", "CatStand_Default_2/CatSit");
			Host.Run(1.5f);
			Assert.Same(SingletonMono<AllCatSprite>.Instance.GetCatSprite(6), Find("PopupNewCat/MainGroup/ImageCat").GetComponent<Image>().sprite);
			Assert.Equal(CatManager.Instance.Name(6, 1), TextOf("PopupNewCat/MainGroup/TextName"));
			Tap("PopupNewCat/MainGroup/ButtonClose", 0.5f);
			Assert.True(Shown("PopupShopTips/MainGroup"));
			Assert.False(Shown("PopupRateUs/MainGroup"));
			// Shown directly without a merge; closing the level 9 popup must bring up rate-us.
			PopupManager.Instance.ShowPopupNewCat(9);
			Host.Run(0.5f);
			Tap("PopupNewCat/MainGroup/ButtonClose", 0.5f);
			Assert.True(Shown("PopupRateUs/MainGroup"));
			// Once rate-us is answered, closing a later new-piece popup no longer shows it.
			Tap("PopupRateUs/MainGroup/ButtonSure", 0.5f);
			PopupManager.Instance.ShowPopupNewCat(13);
			Host.Run(0.5f);
			Tap("PopupNewCat/MainGroup/ButtonClose", 0.5f);
			Assert.False(Shown("PopupRateUs/MainGroup"));
		}
	}
}
