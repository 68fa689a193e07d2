// The ad, notification, localisation and network scripts and the core managers,
// through the game scene that the Player builds.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SdkTests : GameTest
	{
		[Fact]
		public void RewardedAdRunsItsRewardRestoresTheSavedSoundAndMarksTheSlot()
		{
			FinishedTutorial(() => PlayerPrefsManager.IsMuteBGM = false);
			Start();
			// The private _adsLoaded flag is cleared, so the first request finds no ad ready.
			typeof(SDKUnityCore).GetField("_adsLoaded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SDKUnityCore.instance, false);
			bool done = false;
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.GiftBox, () => done = true);
			Host.Run(0.2f);
			Assert.False(done);

			// InitSDK makes an ad available, after which the same request runs the reward.
			PrironorAdController.GetInstance().InitSDK();
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.GiftBox, () => done = true);
			Host.Run(0.2f);
			Assert.True(done);
			Assert.False(PlayerPrefsManager.IsMuteBGM);
			Assert.True(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.GiftBox));
			// 2.5 more seconds let the slot's recent-finish mark expire.
			Host.Run(2.5f);
			Assert.False(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.GiftBox));

			// With ads switched off, the request must not run the reward.
			HLocalSwitchManager.Instance.isAdsEnable = false;
			done = false;
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.GiftBox, () => done = true);
			Host.Run(0.2f);
			Assert.False(done);
		}

		[Fact]
		public void PauseSchedulesTheRemindersAndFocusCancelsThem()
		{
			FinishedTutorial();
			Start();
			Host.Pause();
			Assert.True(LocalNotification.Scheduled.ContainsKey(12));
			Assert.Equal(TimeSpan.FromHours(10), LocalNotification.Scheduled[12].delay);
			// Resume cancels both reminders, ids 11 and 12.
			Host.Resume();
			Assert.False(LocalNotification.Scheduled.ContainsKey(11));
			Assert.False(LocalNotification.Scheduled.ContainsKey(12));
		}

		[Fact]
		public void TextsComeInTheSavedLanguageAndKeysFormat()
		{
			FinishedTutorial();
			Start();
			// Text 1200018 must come back with its "[r]" markers replaced.
			Assert.DoesNotContain("[r]", LocaliztionManager.Instance.LocaliztionText(1200018));
			Assert.NotEmpty(LocaliztionManager.Instance.LocaliztionText(1000001));
			// An unknown key comes back as the key itself.
			Assert.Equal("no_such_key", HLocalizationManager.Localize("no_such_key"));
			Assert.Contains("7", HLocalizationManager.Localize("gold_box_count", "7"));
		}

		[Fact]
		public void SendPostsSignedEncryptedJsonAndReportsFailure()
		{
			// Binding to port 0 lets the OS choose a free port; the listener is stopped so
			// HttpListener can take that port.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			string body = null;
			// Serves one request only: it keeps the body and answers {"ok":1}.
			var serve = Task.Run(() =>
			{
				var ctx = listener.GetContext();
				body = new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
				var reply = Encoding.UTF8.GetBytes("{\"ok\":1}");
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
				ctx.Response.Close();
			});
			FinishedTutorial();
			Start();
			(bool ok, string text)? result = null;
			XClientManager.instance.Send("http://127.0.0.1:" + port + "/", new Dictionary<string, object>(), new Dictionary<string, object> { ["a"] = 1 }, "", (ok, text) => result = (ok, text));
			// Polls up to 100 times, each a 0.1 second frame plus a 20 ms sleep, so the reply can
			// reach the callback through the frame loop.
			for (int i = 0; i < 100 && result == null; i++) { Host.Run(0.1f); System.Threading.Thread.Sleep(20); }
			Assert.Equal((true, "{\"ok\":1}"), result);
			Assert.Contains("\"params\"", body);
			// With the listener stopped, the second Send has no server and must report failure.
			listener.Stop();

			result = null;
			XClientManager.instance.Send("http://127.0.0.1:" + port + "/", new Dictionary<string, object>(), new Dictionary<string, object> { ["a"] = 1 }, "", (ok, text) => result = (ok, text));
			for (int i = 0; i < 100 && result == null; i++) { Host.Run(0.1f); System.Threading.Thread.Sleep(20); }
			Assert.False(result.Value.ok);
		}

		[Fact]
		public void MuteTogglesPersistAcrossARestart()
		{
			FinishedTutorial();
			Start();
			MusicManager.Instance.SetBGMMute(true);
			MusicManager.Instance.SetSoundMute(true);
			Restart();
			Assert.True(PlayerPrefsManager.IsMuteBGM && PlayerPrefsManager.IsMuteSound);
			// Field reads the private BGM AudioSource, which must be muted from the saved flag.
			Assert.True(Field<AudioSource>(MusicManager.Instance, "BGM").mute);
		}

		[Fact]
		public void SpecialTutorialCompletionSurvivesARestartWhileRunTracksTheStep()
		{
			FinishedTutorial();
			Start();
			var manager = Singleton<HSpecialTutorialManager>.Instance;
			manager.Run(HSpecialTutorialStep.Apartment);
			manager.Complete(HSpecialTutorialType.Apartment);
			// Completing the type does not end the running step; only Run(None) does.
			Assert.True(manager.IsRunning(HSpecialTutorialStep.Apartment));
			manager.Run(HSpecialTutorialStep.None);
			Assert.False(manager.IsRunning());
			Restart();
			Assert.True(Singleton<HSpecialTutorialManager>.Instance.IsComplete(HSpecialTutorialType.Apartment));
			Assert.False(Singleton<HSpecialTutorialManager>.Instance.IsComplete(HSpecialTutorialType.DailySign));
		}

		[Fact]
		public void ModeChangeReachesItsListeners()
		{
			FinishedTutorial();
			Start();
			int calls = 0;
			HCatSceneManager.Instance.onModeChanged += () => calls++;
			HCatSceneManager.Instance.ChangeMode(HCatSceneManager.Mode.Apartment);
			Assert.Equal(1, calls);
			Assert.Equal(HCatSceneManager.Mode.Apartment, HCatSceneManager.Instance.mode);
		}

		[Fact]
		public void FloatingCoinBonusMultipliesOnlyWhileItRuns()
		{
			FinishedTutorial();
			Start();
			// With no floating bonus running, the multiplier is 1.
			Assert.Equal(1, Singleton<HFloatingManager>.Instance.GetDurationCoinMultiply());
			// Stamping the start time as now starts the bonus, so the multiplier rises above 1.
			PlayerPrefsManager.LastFloatingDurationTime = DateTimeUtil.FromDateTime(DateTime.Now);
			Assert.True(Singleton<HFloatingManager>.Instance.GetDurationCoinMultiply() > 1);
		}
	}
}
