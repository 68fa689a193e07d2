// The photo book, the ornament book, the special-tutorial hands of the lottery and the book, the
// floating tips and the scrolling banner: each job from the start, through the Player's scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each fact seeds saved prefs, starts the scene and checks the book popups and the tutorial
	/// hand against the taps that reach them.
	/// </summary>
	public class BookTests : GameTest
	{
		static Image ImageOf(string path) => Find(path).GetComponent<Image>();
		/// <summary>
		/// Photo slots are named by this prefix plus a slot index from 0 to 9 within the current
		/// page.
		/// </summary>
		const string Photo = "PopupPhotoBook/MainGroup/PhotoElementList_";

		/// <summary>
		/// With level 12 reached and ornament 3 saved with totalCount 4, the test checks paging,
		/// sharing only for reached pieces, and opening ornament info only for owned ornaments.
		/// </summary>
		[Fact]
		public void PhotoBookPagesSharesAReachedPieceAndOpensOwnedOrnamentInfo()
		{
			SavedBoard(12, Piece(1));
			Prefs(() => PlayerPrefsManager.Ornament = JsonUtility.ToJson(new AllOwnedOrnament { all = new System.Collections.Generic.List<OwnedOrnament> { new OwnedOrnament { id = 3, totalCount = 4 } } }));
			Start();
			Tap("ButtonAlbum", 0.5f);
			Assert.Equal("01", TextOf(Photo + "0/TextNum"));
			Assert.False(Shown("PopupPhotoBook/MainGroup/ButtonBack"));
			Tap("PopupPhotoBook/MainGroup/ButtonNext");
			// Page two holds 12 in slot 1. Slot 1 (reached) has no material, while slot 2 (13, not
			// reached) has one.
			Assert.Equal("12", TextOf(Photo + "1/TextNum"));
			Assert.Null(ImageOf(Photo + "1/ImageCatIcon").material);
			Assert.NotNull(ImageOf(Photo + "2/ImageCatIcon").material);
			Tap(Photo + "2/ElementBack");
			Assert.False(Shown("PopupSharePhoto/MainGroup"));
			Tap(Photo + "1/ElementBack");
			Assert.True(Shown("PopupSharePhoto/MainGroup/ButtonShare"));
			Assert.Equal(Singleton<CatManager>.Instance.Name(12, 1), TextOf("PopupSharePhoto/MainGroup/TextName"));
			Tap("PopupSharePhoto/MainGroup/ButtonShare", 0.5f);
			Assert.True(Shown("HCanvasShare/Cat"));
			Assert.Equal("cat_12", ImageOf("HCanvasShare/Cat/imgCat").sprite.name);
			Tap("PopupSharePhoto/MainGroup/ButtonClose");
			// With sharing switched off, the share popup still opens but without its share button.
			Singleton<HSwitchManager>.Instance.isShareEnable = false;
			Tap(Photo + "1/ElementBack");
			Assert.False(Shown("PopupSharePhoto/MainGroup/ButtonShare"));
			Tap("PopupSharePhoto/MainGroup/ButtonClose");
			while (Shown("PopupPhotoBook/MainGroup/ButtonNext")) Tap("PopupPhotoBook/MainGroup/ButtonNext");
			int last = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
			Assert.True(Shown(Photo + (last - 1) % 10));
			Assert.Equal(last.ToString(), TextOf(Photo + (last - 1) % 10 + "/TextNum"));
			Tap("PopupPhotoBook/MainGroup/btnOrnamentTag", 0.5f);
			Assert.False(Shown("PopupPhotoBook/MainGroup"));
			Assert.Equal("收益 +4%", TextOf("PopupOrnamentBook/MainGroup/elements_1/txtAttribute"));
			Tap("PopupOrnamentBook/MainGroup/elements_1/items_1/imgIcon");
			Assert.False(Shown("PopupOrnamentInfo/MainGroup"));
			Tap("PopupOrnamentBook/MainGroup/elements_1/items_0/imgIcon");
			Assert.True(Shown("PopupOrnamentInfo/MainGroup"));
			// For the ornament saved with totalCount 4, the info popup must show level 2 and
			// progress 1/3, with the slider at 1/3 to three places.
			Assert.Equal("2", TextOf("PopupOrnamentInfo/MainGroup/txtLevel"));
			Assert.Equal("1/3", TextOf("PopupOrnamentInfo/MainGroup/txtProgress"));
			Assert.Equal(1 / 3f, Find("PopupOrnamentInfo/MainGroup/slider").GetComponent<Slider>().value, 3);
			Assert.Equal("收益 +4%", TextOf("PopupOrnamentInfo/MainGroup/txtDesc"));
		}

		/// <summary>
		/// With both lottery flags set, the hand first points at the lottery button with its tip,
		/// then at the free spin. After the spin it disappears, then returns at fixed offsets from
		/// the album button and the ornament tag, and ends once the ornament book opens.
		/// </summary>
		[Fact]
		public void LotteryHandLeadsToTheSpinThenTheBookHandToTheOrnamentBook()
		{
			SavedBoard(7, Piece(1), Piece(2));
			Prefs(() => { PlayerPrefsManager.GainDialFirstReward = true; PlayerPrefsManager.DialButtonFreeActive = true; });
			Start();
			var hand = Find("PopupSpecialTutorial/MainGroup/hand").transform;
			Assert.True(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.Equal(Find("Canvas/PageClick/ButtonLuckyDraw").transform.position, hand.position);
			Assert.Equal("转盘可以免费抽奖啦", TextOf("PopupSpecialTutorial/MainGroup/tip/txtTip"));
			Tap("Canvas/PageClick/ButtonLuckyDraw", 0.5f);
			Assert.Equal(Find("PopupLuckyDraw/MainGroup/ButtonFree").transform.position, hand.position);
			Assert.False(Shown("PopupSpecialTutorial/MainGroup/tip/txtTip"));
			Tap("PopupLuckyDraw/MainGroup/ButtonFree", 2.5f);
			Assert.False(Shown("PopupSpecialTutorial/MainGroup"));
			Tap("PopupDoubleReward/MainGroup/BtnClose");
			Tap("PopupLuckyDraw/MainGroup/ButtonClose", 0.5f);
			Assert.True(Shown("PopupSpecialTutorial/MainGroup"));
			// Hand positions are compared as world positions shifted by the offsets the tutorial
			// places it at.
			Assert.Equal(Find("ButtonAlbum").transform.position + new Vector3(60, -80), hand.position);
			Tap("ButtonAlbum", 0.5f);
			Assert.Equal(Find("PopupPhotoBook/MainGroup/btnOrnamentTag").transform.position + new Vector3(0, -70), hand.position);
			Tap("PopupPhotoBook/MainGroup/btnOrnamentTag", 0.5f);
			Assert.False(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.True(Shown("PopupOrnamentBook/MainGroup/txtTips"));
			Assert.False(Singleton<HSpecialTutorialManager>.Instance.IsRunning());
		}

		/// <summary>
		/// LastFloatingDurationTime is set DURATION_COIN_TIME − 60 seconds before now, so the coin
		/// bonus has 60 seconds left. That must show the reward time and turn the earning text red.
		/// </summary>
		[Fact]
		public void FloatingTipFadesOutTheCoinBonusShowsItsTimeAndTheApartmentBannerScrollsAway()
		{
			SavedBoard(6, Piece(1));
			Prefs(() => PlayerPrefsManager.LastFloatingDurationTime = DateTimeUtil.FromDateTime(DateTime.Now) - HFloatingManager.DURATION_COIN_TIME + 60);
			Start();
			Assert.True(Find("Canvas/GameInfo/txtFloatingRewardTime").GetComponent<Text>().enabled);
			Assert.Equal(Color.red, Find("Canvas/GameInfo/TextMoneyEarn").GetComponent<Text>().color);
			Tap("Canvas/PageClick/ButtonShop", 0.5f);
			// Shop element 1 cannot be afforded with the seeded money, so the floating tip appears
			// and must be gone after 3.5 seconds.
			Tap("PopupShop/MainGroup/ElementParent/ShopElement_1");
			Assert.True(Shown("PopupFloatingTips/MainGroup"));
			Assert.Equal("金币不足", TextOf("PopupFloatingTips/MainGroup/txtContent"));
			Host.Run(3.5f);
			Assert.False(Shown("PopupFloatingTips/MainGroup"));
			Tap("PopupShop/MainGroup/ButtonClose");
			// The banner must show one of the five localized apartment tips after 22 seconds, and
			// must be gone 12 seconds later.
			Tap("Canvas/PageClick/btnApartment", 22);
			Assert.True(Shown("PopupHorselightTips/MainGroup"));
			Assert.Contains(TextOf("PopupHorselightTips/MainGroup/txtContent"), Enumerable.Range(0, 5).Select(i => HLocalizationManager.Localize("horselight_tip_in_apartment_" + i)));
			Host.Run(12);
			Assert.False(Shown("PopupHorselightTips/MainGroup"));
		}
	}
}
