// The cat apartment and cat travels: each job from the start, through the Player's scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class ApartmentTests : GameTest
	{
		/// <summary>
		/// Current time in the units the saved states use; the tests treat it as seconds, so Now -
		/// 180 is three minutes ago.
		/// </summary>
		static int Now => DateTimeUtil.FromDateTime(DateTime.Now);
		/// <summary>
		/// fondleHeartTime is set to now, so a furniture piece starts owing no fondle hearts;
		/// CheckedInCatPaysItsFondleHearts moves it back to make hearts due.
		/// </summary>
		static HFurnitureStateItem Owned(int id, int cat = 0) => new HFurnitureStateItem { id = id, catId = cat, fondleHeartTime = Now };
		static HApartmentManager Apartment => Singleton<HApartmentManager>.Instance;
		static HTravelState Travel => Singleton<HTravelManager>.Instance.states;
		/// <summary>
		/// Reads _txtContent of the first floating tip found; the true argument also finds it while
		/// it is inactive.
		/// </summary>
		static string Tip => Field<Text>(Object.FindObjectOfType<PopupFloatingTips>(true), "_txtContent").text;

		/// <summary>A saved board at a max level with the apartment (and a trip) as given; the apartment
		/// tutorial done unless asked for.</summary>
		void Saved(int maxLevel, int heart, HFurnitureStateItem[] furniture, HTravelState travel = null, bool tutorial = false, int secondsAway = 0) => FinishedTutorial(() =>
		{
			// These writes run inside FinishedTutorial's callback, so they are in PlayerPrefs
			// before the game starts and reads its save.
			PlayerPrefsManager.MaxLevel = maxLevel;
			PlayerPrefsManager.StandState = new List<PlayerPrefsManager.StandStateStruct> { new PlayerPrefsManager.StandStateStruct { State = 2, Level = 1 } };
			PlayerPrefsManager.MoneyEarn = 1;
			// LeaveTime and CloseTime are moved back by secondsAway, so a start with a nonzero
			// value counts that time as offline.
			PlayerPrefsManager.LeaveTime = DateTime.Now.AddSeconds(-secondsAway);
			PlayerPrefsManager.CloseTime = DateTime.Now.AddSeconds(-secondsAway);
			PlayerPrefsManager.Apartment = JsonUtility.ToJson(new HApartmentState { furnitures = furniture.ToList(), heart = heart });
			// Without a travel argument the saved travel state is not written here.
			if (travel != null) PlayerPrefsManager.Travel = JsonUtility.ToJson(travel);
			// Marks the apartment tutorial complete, so only tests passing tutorial: true see it
			// run.
			if (!tutorial) PlayerPrefsManager.SpecialTutorial = JsonUtility.ToJson(new HSpecialTutorialState { completed = { (int)HSpecialTutorialType.Apartment } });
		});

		/// <summary>
		/// time = Now - startedAgo starts the trip that many seconds ago; travel 1 is unlocked, and
		/// completed lists the stories already read.
		/// </summary>
		static HTravelState Trip(int travelId, int catId, int startedAgo, int storyId = 0, params int[] completed) => new HTravelState
		{
			travelId = travelId, catId = catId, time = Now - startedAgo, storyId = storyId,
			unlockTravels = new List<int> { 1 }, completeStories = completed.ToList(),
		};

		void EnterApartment() => Tap("Canvas/PageClick/btnApartment", 0.5f);

		[Fact]
		public void EnterAndLeaveTheApartmentFromMaxLevelFive()
		{
			Saved(5, 0, new[] { Owned(1, cat: 3) });
			Start();
			var scene = Object.FindObjectOfType<HApartmentScene>();
			var cat = Object.FindObjectOfType<HApartmentCat>();
			var background = Field<Image>(Object.FindObjectOfType<SpawnBox>(), "_imgBackground1");
			// The apartment canvas stays off while the board is shown.
			Assert.False(Field<Canvas>(scene, "_canvas").enabled);
			EnterApartment();
			Assert.Equal(HCatSceneManager.Mode.Apartment, SingletonMono<HCatSceneManager>.Instance.mode);
			Assert.True(Field<Canvas>(scene, "_canvas").enabled);
			Assert.False(background.enabled);
			var place = Apartment.GetApartmentCatPSData(1, 3);
			// The cat checked into piece 1 stands at that piece's place for cat 3.
			Assert.Equal(new Vector3(place.x, place.y, 0), cat.transform.localPosition);
			Tap("Canvas/ApartmentHomeUI/btnBoard");
			Assert.Equal(HCatSceneManager.Mode.Board, SingletonMono<HCatSceneManager>.Instance.mode);
			Assert.False(Field<Canvas>(scene, "_canvas").enabled);
			Assert.True(background.enabled);
			// Back on the board the cat is parked far off screen rather than removed.
			Assert.Equal(Vector3.one * 10000f, cat.transform.localPosition);
			// A cat checked in while the board shows is there on coming back.
			Apartment.CheckIn(1, 4);
			EnterApartment();
			Assert.Equal("Lv4_Wink", cat.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
		}

		[Fact]
		public void BelowLevelFiveTheApartmentButtonIsGreyedWithItsUnlockTip()
		{
			Saved(4, 0, new HFurnitureStateItem[0]);
			Start();
			// With raycastTarget off the button takes no taps below max level five.
			Assert.False(Find("Canvas/PageClick/btnApartment").GetComponent<Image>().raycastTarget);
			Assert.True(Shown("Canvas/PageClick/conApartmentUnlockTip"));
		}

		[Fact]
		public void BuyFurnitureWithHeartsTipWhenShortAndKeepTheChosenStyle()
		{
			// 150 hearts: piece 4 at 200 is refused, and piece 3 at 100 leaves 150 - 100 = 50.
			Saved(6, 150, new[] { Owned(1), Owned(2) });
			Start();
			EnterApartment();
			// Pieces 3 (100 hearts) and 4 (200 hearts, with cat slots) are on sale.
			Tap("furnitureCatBuyPrefab(Clone)");
			Assert.Equal(HLocalizationManager.Localize("apartment_buy_furniture_content", "猫爬架"), TextOf("conBuyFurniture/txtContent"));
			Tap("conBuyFurniture/BtnBuy");
			Assert.Equal(HLocalizationManager.Localize("heart_not_enough"), Tip);
			Assert.Equal(150, Apartment.heart);
			Assert.Null(Apartment.GetFurnitureState(4));

			Tap("furnitureBuyPrefab(Clone)");
			Tap("conBuyFurniture/BtnBuy");
			Assert.Equal(50, Apartment.heart);
			Assert.True(Shown("conAdjustAce"));
			// Choosing the second style saves ace 1, which the Restart below must keep.
			Tap("conAdjustAce/items_1/btnItem");
			Assert.Equal("furniture_ace_photo_3", Find("Furniture_3/imgPhoto").GetComponent<Image>().sprite.name);
			Tap("conAdjustAce/BtnOK");
			Assert.False(Shown("conAdjustAce"));
			// The preview's brightness loop on the shared material ends with it.
			var material = HApartmentSceneGroup.instance.bscMaterial;
			float brightness = material.GetFloat("_Brightness");
			Host.Run(0.5f);
			// An unchanged brightness after half a second means the preview no longer drives the
			// material.
			Assert.Equal(brightness, material.GetFloat("_Brightness"));
			Restart();
			Assert.Equal(1, Apartment.GetFurnitureState(3).ace);
			Assert.Equal("furniture_ace_photo_3", Find("Furniture_3/imgPhoto").GetComponent<Image>().sprite.name);
		}

		[Fact]
		public void BuyingTheLastPieceShowsToBeContinued()
		{
			// With pieces 1 to 3 owned, buying piece 4 (200 hearts, 200 held) gives four pieces.
			Saved(6, 200, new[] { Owned(1), Owned(2), Owned(3) });
			Start();
			EnterApartment();
			Tap("furnitureCatBuyPrefab(Clone)");
			Tap("conBuyFurniture/BtnBuy");
			Assert.Equal(4, Apartment.furnituresState.Count);
			Assert.True(Shown("PopupToBeContinue/MainGroup"));
			Assert.Equal(HLocalizationManager.Localize("apartment_to_be_continue"), TextOf("PopupToBeContinue/MainGroup/txtContent"));
			Tap("PopupToBeContinue/MainGroup/BtnClose");
			Assert.False(Shown("PopupToBeContinue/MainGroup"));
		}

		[Fact]
		public void CatBookChecksInAndOutTipsLockedAndTravellingCatsAndClearsRedDots()
		{
			// Cat 1 lives in piece 1 and is away; piece 2 (cats 11 to 20) is empty; cat 16 is the newest.
			Saved(16, 0, new[] { Owned(1, cat: 1), Owned(2) }, Trip(1, 1, 10));
			Start();
			EnterApartment();
			Assert.True(Find("btnBook/RedPoint").GetComponent<Image>().enabled);
			Tap("Canvas/ApartmentHomeUI/btnBook");
			const string book = "PopupApartmentPhotoBook/MainGroup/";
			// Opening the book clears its red dot.
			Assert.False(Find("btnBook/RedPoint").GetComponent<Image>().enabled);
			// The newest cat is the last of a full first page of piece 2, marked with the red dot.
			Assert.Equal("06", TextOf(book + "elements_5/txtNum"));
			Assert.True(Find(book + "elements_5/imgRedPoint").GetComponent<Image>().enabled);
			Tap(book + "elements_5/btnItem");
			// The first tap checks the cat into the empty piece 2; the second tap on the same
			// entry checks it out again.
			Assert.Equal(16, Apartment.GetFurnitureState(2).catId);
			Assert.True(Find(book + "elements_5/imgInApartment").GetComponent<Image>().enabled);
			Assert.False(Find(book + "elements_5/imgRedPoint").GetComponent<Image>().enabled);
			Tap(book + "elements_5/btnItem");
			Assert.Equal(0, Apartment.GetFurnitureState(2).catId);

			Tap(book + "btnNext");
			// The first cat on the next page is locked at max level 16: only a tip shows and
			// nothing is checked in.
			Tap(book + "elements_0/btnItem");
			Assert.Equal(HLocalizationManager.Localize("apartment_cat_locked_tip"), Tip);
			Assert.Equal(0, Apartment.GetFurnitureState(2).catId);

			// Switching to piece 1 shows cat 1 first, and tapping it gives the travelling tip
			// instead of checking it in or out.
			Tap(book + "furnitures_0/imgItem");
			Assert.Equal("01", TextOf(book + "elements_0/txtNum"));
			Tap(book + "elements_0/btnItem");
			Assert.Equal(HLocalizationManager.Localize("apartment_cat_traveling_tip"), Tip);
			Assert.Equal(1, Apartment.GetFurnitureState(1).catId);
		}

		[Fact]
		public void CheckedInCatPaysItsFondleHearts()
		{
			var stale = Owned(1, cat: 5);
			// Ten seconds since the last fondle, so one payout is due once the apartment runs.
			stale.fondleHeartTime = Now - 10;
			Saved(6, 0, new[] { stale });
			Start();
			EnterApartment();
			Host.Run(1.2f);
			var fondle = Apartment.GetApartmentCatData(5);
			// The upper bound is fondle + fondleExt - 1, matching a spread from -fondleExt to
			// fondleExt - 1.
			Assert.InRange(Apartment.heart, fondle.fondle - fondle.fondleExt, fondle.fondle + fondle.fondleExt - 1);
			Assert.Equal(Apartment.heart.ToString(), TextOf("Canvas/ApartmentHomeUI/txtHeart"));
			// The next hearts wait the six seconds.
			int paid = Apartment.heart;
			Host.Run(2);
			Assert.Equal(paid, Apartment.heart);
		}

		[Fact]
		public void OfflineTimePaysHeartsWithTheOfflineEarnings()
		{
			Saved(6, 0, new[] { Owned(1, cat: 5) }, secondsAway: 600);
			Start();
			Assert.True(Shown("PopupBackEarn/MainGroup"));
			// 600 s at fondle 6 (spread -1 or 0) per six seconds, times 0.025: 12 or 15 hearts.
			Assert.Contains(Apartment.heart, new[] { 12, 15 });
			Assert.Equal(Apartment.heart.ToString(), TextOf("PopupBackEarn/MainGroup/txtHeart"));
		}

		[Fact]
		public void VideoForHeartsPaysTheCatsSpreadTwoMinutesApartTenADay()
		{
			Saved(16, 0, new[] { Owned(1, cat: 3), Owned(2, cat: 12) });
			Start();
			EnterApartment();
			var limits = Singleton<HAdShareStateManager>.Instance;
			// Watches one video: the dialog's count must equal the hearts gained.
			int Watch()
			{
				int before = Apartment.heart;
				Tap("Canvas/ApartmentHomeUI/btnDirectHeart");
				Assert.Equal("icon_heart_big", Find("PopupDialog/MainGroup/imgIcon").GetComponent<Image>().sprite.name);
				int count = int.Parse(TextOf("PopupDialog/MainGroup/txtCount"));
				Tap("PopupDialog/MainGroup/BtnOK", 0.5f);
				Assert.Equal(before + count, Apartment.heart);
				return count;
			}
			// A refused video shows the limit tip, no dialog, and pays nothing.
			void Refused()
			{
				int before = Apartment.heart;
				Tap("Canvas/ApartmentHomeUI/btnDirectHeart", 0.5f);
				Assert.Equal(HLocalizationManager.Localize("apartment_video_heart_limit"), Tip);
				Assert.False(Shown("PopupDialog/MainGroup"));
				Assert.Equal(before, Apartment.heart);
			}
			// Cats 3 and 12 give video plus a spread from -videoExt to videoExt - 1 each.
			var (a, b) = (Apartment.GetApartmentCatData(3), Apartment.GetApartmentCatData(12));
			// Each cat's spread runs from -ext to ext - 1, so the sum is bounded by the video sum
			// minus both exts and plus both exts less 2.
			Assert.InRange(Watch(), a.video + b.video - a.videoExt - b.videoExt, a.video + b.video + a.videoExt + b.videoExt - 2);
			// The daily count is saved at once to PlayerPrefs.
			Assert.Equal(1, JsonUtility.FromJson<HAdShareState>(PlayerPrefsManager.AdShareState).countDirectHeart);
			// Refused right after the first video because two minutes have not passed.
			Refused();
			// The tenth of the day three minutes on, then no more.
			limits.state.countDirectHeart = 9;
			limits.state.timeDirectHeart = Now - 180;
			Watch();
			Assert.Equal(10, limits.state.countDirectHeart);
			// The spacing is met again here, so this refusal comes from the count of 10.
			limits.state.timeDirectHeart = Now - 180;
			Refused();
		}

		[Fact]
		public void TravelUnlocksByVideoSendsACatCountsDownAndAVideoShortensIt()
		{
			// Travel 1 has every story read: it shows its summary, and travel 2 may be unlocked.
			Saved(6, 0, new[] { Owned(1, cat: 2) }, new HTravelState { unlockTravels = new List<int> { 1 }, completeStories = new List<int> { 101, 102 } });
			Start();
			EnterApartment();
			Tap("Canvas/ApartmentHomeUI/btnTour");
			Tap("prefabTravelMainItem(Clone)/imgPhoto#1");
			Assert.True(Shown("PopupTravelComplete/MainGroup"));
			Assert.Equal(HLocalizationManager.Localize("travel_complete_tip_1"), TextOf("PopupTravelComplete/MainGroup/txtContent"));
			Tap("PopupTravelComplete/MainGroup/BtnClose");

			// Unlocks travel 2 by video, since travel 1 has all its stories read.
			Tap("btnLock");
			Assert.Contains(2, Travel.unlockTravels);
			Tap("prefabTravelMainItem(Clone)/imgPhoto#2");
			Tap("PopupTravelSelectCat/MainGroup/btnTravel");
			Assert.Equal(2, Travel.travelId);
			Assert.Equal(2, Travel.catId);
			// Integer math; for example, a tourBuff of 100 gives 3600 * 900 / 1000 = 3240 seconds.
			int duration = 3600 * (1000 - Apartment.GetApartmentCatData(2).tourBuff) / 1000;
			Assert.Equal(duration, Singleton<HTravelManager>.Instance.GetTravelDuration());
			Assert.True(Shown("PopupTravel/MainGroup/txtCountdown"));
			Assert.InRange(Field<Slider>(Object.FindObjectOfType<HPopupTravel>(), "_sliderCountdown").value, 0.99f, 1f);
			string before = TextOf("PopupTravel/MainGroup/txtCountdown");
			// The countdown reads the wall clock, so real time must pass as well as frames.
			System.Threading.Thread.Sleep(1100);
			Host.Run(1.1f);
			Assert.NotEqual(before, TextOf("PopupTravel/MainGroup/txtCountdown"));
			Tap("PopupTravel/MainGroup/btnVideo");
			// After the video about half the trip is left, and the text shows the time left less
			// videoBuff.
			Assert.InRange(Field<Slider>(Object.FindObjectOfType<HPopupTravel>(), "_sliderCountdown").value, 0.49f, 0.51f);
			Assert.Equal(SystemTools.TimeStringNoHour(Travel.time + duration - Now - Travel.videoBuff), TextOf("PopupTravel/MainGroup/txtCountdown"));
			Tap("PopupTravel/MainGroup/BtnClose");
			Assert.True(Shown("Canvas/ApartmentHomeUI/conTourCountdown"));
			// While a trip runs, the countdown replaces the tour button.
			Assert.False(Shown("Canvas/ApartmentHomeUI/btnTour"));
		}

		[Fact]
		public void TravelWantsACheckedInCat()
		{
			// Piece 1 has cat 0, so no cat is checked in to send.
			Saved(6, 0, new[] { Owned(1) });
			Start();
			EnterApartment();
			Tap("Canvas/ApartmentHomeUI/btnTour");
			Tap("prefabTravelMainItem(Clone)/imgPhoto#1");
			Assert.Equal(HLocalizationManager.Localize("apartment_no_cat_checkin"), Tip);
			Assert.False(Shown("PopupTravelSelectCat/MainGroup"));
		}

		[Fact]
		public void FinishedTravelPlaysItsStoryAndPaysDoubleHearts()
		{
			// Started 3600 seconds ago, which is at least the trip's duration, so it has finished,
			// with story 101 still unread.
			Saved(6, 0, new[] { Owned(1, cat: 1) }, Trip(1, 1, 3600, storyId: 101));
			Start();
			EnterApartment();
			Assert.True(Find("Canvas/ApartmentHomeUI/imgTourNewEvent").GetComponent<Image>().enabled);
			Tap("Canvas/ApartmentHomeUI/btnTourInTravel");
			const string trip = "PopupTravel/MainGroup/";
			Assert.True(Find(trip + "imgNewStory").GetComponent<Image>().enabled);
			var lines = Singleton<HTravelManager>.Instance.GetStoryTalk(101);
			Tap(trip + "btnContinue");
			Assert.Equal(lines[0].talkerSpeak, TextOf(trip + "txtContent"));
			Tap(trip + "btnContinue");
			Assert.Equal(lines[1].talkerSpeak, TextOf(trip + "conVisitor/conVisitorBubble/txtVisitorBubble_0"));
			Tap(trip + "btnContinue");
			Assert.Equal(lines[2].talkerSpeak, TextOf(trip + "conAvatar/conAvatarBubble/txtAvatarBubble_0"));
			// The story doubles the base 20; for example, a heartBuff of 50 gives 20 * 2 * 1050 /
			// 1000 = 42.
			int reward = 20 * 2 * (1000 + Apartment.GetApartmentCatData(1).heartBuff) / 1000;
			Assert.Equal(reward.ToString(), TextOf(trip + "conReward/txtReward"));
			// Its share on a 3:4 tablet reads a square inside the screen.
			var errors = new System.IO.StringWriter();
			var stderr = Console.Error;
			Console.SetError(errors);
			(Screen.width, Screen.height) = (1536, 2048);
			Tap(trip + "btnShare", 0.5f);
			(Screen.width, Screen.height) = (1080, 1920);
			Console.SetError(stderr);
			Assert.DoesNotContain("out of bounds", errors.ToString());
			// The reward is paid on going home, the story is marked read, and the trip is cleared.
			Tap(trip + "btnHome", 1.5f);
			Assert.Equal(reward, Apartment.heart);
			Assert.Contains(101, Travel.completeStories);
			Assert.Equal(0, Travel.travelId);
			Assert.True(Shown("Canvas/ApartmentHomeUI/btnTour"));
		}

		[Fact]
		public void TripWithEveryStoryReadGetsAnAsideAndThePlainReward()
		{
			Saved(6, 0, new[] { Owned(1, cat: 1) }, Trip(1, 1, 3600, 0, 101, 102));
			Start();
			EnterApartment();
			Tap("Canvas/ApartmentHomeUI/btnTourInTravel");
			// With every story read no story is picked, and a negative storyId marks an aside.
			Assert.True(Travel.storyId < 0);
			Assert.Contains(TextOf("PopupTravel/MainGroup/txtContent"), new[] { "猫咪在海边捡到了一个漂亮的贝壳。", "猫咪追着海浪跑了一整天。" });
			// No doubling here; for example, a heartBuff of 50 gives 20 * 1050 / 1000 = 21.
			int reward = 20 * (1000 + Apartment.GetApartmentCatData(1).heartBuff) / 1000;
			Tap("PopupTravel/MainGroup/BtnClose", 1.5f);
			Assert.Equal(reward, Apartment.heart);
			Assert.Equal(0, Travel.travelId);
		}

		[Fact]
		public void ApartmentTutorialFromMaxLevelFiveWalksToItsEnd()
		{
			// No furniture and tutorial: true, so the apartment tutorial runs from its start.
			Saved(5, 0, new HFurnitureStateItem[0], tutorial: true);
			Start(2);
			var tutorial = Singleton<HSpecialTutorialManager>.Instance;
			Assert.True(tutorial.IsRunning(HSpecialTutorialStep.Apartment));
			Assert.True(Shown("PopupSpecialTutorial/MainGroup"));
			EnterApartment();
			Tap("furnitureCatBuyPrefab(Clone)");
			// The first piece is bought during the tutorial even with 0 hearts.
			Assert.NotNull(Apartment.GetFurnitureState(1));
			Assert.True(tutorial.IsRunning(HSpecialTutorialStep.Apartment_FurnitureAceOK));
			Tap("conAdjustAce/BtnOK");
			Assert.True(tutorial.IsRunning(HSpecialTutorialStep.Apartment_Book));
			Tap("Canvas/ApartmentHomeUI/btnBook");
			Tap("PopupApartmentPhotoBook/MainGroup/elements_0/btnItem");
			Assert.Equal(1, Apartment.GetFurnitureState(1).catId);
			// An unowned piece chosen: the hand points at its first cat.
			Tap("PopupApartmentPhotoBook/MainGroup/furnitures_1/imgItem");
			var hand = Field<RectTransform>(PopupSpecialTutorial.Instance, "_hand");
			// The hand sits at the first cat's position offset by 100 right and 50 down.
			Assert.Equal(Find("PopupApartmentPhotoBook/MainGroup/elements_0").transform.position + new Vector3(100, -50), hand.position);
			Tap("PopupApartmentPhotoBook/MainGroup/btnClose");
			Assert.True(tutorial.IsRunning(HSpecialTutorialStep.Apartment_Tour));
			Tap("Canvas/ApartmentHomeUI/btnTour");
			Tap("prefabTravelMainItem(Clone)/imgPhoto#1");
			Tap("PopupTravelSelectCat/MainGroup/btnTravel");
			// Sending the cat ends the tutorial and marks it complete.
			Assert.False(tutorial.IsRunning());
			Assert.True(tutorial.IsComplete(HSpecialTutorialType.Apartment));
			Assert.False(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.Equal(1, Travel.catId);
		}
	}
}
