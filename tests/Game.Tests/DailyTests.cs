// Daily sign-in, daily tasks, achievements and the daily share (issue 8): each job from the
// start, through the Player's scene. A "next day" is a saved state stamped yesterday.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class DailyTests : GameTest
	{
		static PlayerPrefsManager.StandStateStruct Piece(int level) => new PlayerPrefsManager.StandStateStruct { State = 2, Level = level };
		static PlayerPrefsManager.StandStateStruct BoxOf(int level) => new PlayerPrefsManager.StandStateStruct { State = 1, Level = level };
		static string StandPath(int stand) => "CatStand_" + (stand < 6 ? "Default_" + (stand + 1) : "Level_" + (stand - 4));
		static int Yesterday => DateTimeUtil.FromDateTime(DateTime.Now.AddDays(-1));
		static bool Enabled<T>(string path) where T : Behaviour => Find(path).GetComponent<T>().enabled;
		static bool Interactable(string path) => Find(path).GetComponent<Selectable>().interactable;
		static string TextOf(string path) => Find(path).GetComponent<Text>().text;

		void SavedBoard(int maxLevel, params PlayerPrefsManager.StandStateStruct[] stands) => FinishedTutorial(() =>
		{
			PlayerPrefsManager.StandState = stands.ToList();
			PlayerPrefsManager.MaxLevel = maxLevel;
			PlayerPrefsManager.LeaveTime = DateTime.Now;
			PlayerPrefsManager.CloseTime = DateTime.Now;
		});

		[Fact]
		public void SignInAfterDaySevenClaimsDayOneAndClosesTheHand()
		{
			SavedBoard(8, Piece(3));
			Prefs(() => PlayerPrefsManager.DailySign = JsonUtility.ToJson(new HDailySignState { day = 7, time = Yesterday }));
			Start();
			Assert.True(Shown("PopupSpecialTutorial/MainGroup"));
			Assert.True(Enabled<Image>("Canvas/MenuButton/imgDailySignTip"));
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
			Assert.False(Enabled<Image>("Canvas/MenuButton/imgDailySignTip"));
		}
	}
}
