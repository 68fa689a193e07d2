/*
 * The lucky-draw dial, three prizes: an ornament (LastLotteryOrnamentID, drawn again on a new day
 * or once it cannot be upgraded), a piece on a box (LuckyDrawCatID, of the level an advanced box
 * gives, drawn again once won) and coins (MoneyEarn times 1200, the gold box's lowest rate). One
 * spin a day is free (DialButtonFreeActive, turned on again when LuckyDrawDate is of an earlier
 * day); after it the dial spins for a Lottery video, as often as HAdShareStateManager allows,
 * with GameSystem's 5 s pause after each. The very first spin (GainDialFirstReward) lands on the
 * ornament; it is the spin of the Lottery tutorial, which then hands over to the Book tutorial. A
 * prize is paid when the dial stops, and a DoubleLottery video on PopupDoubleReward pays it again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupLuckyDraw : Popup
{
	private const int PRIZE_ORNAMENT = 0;

	private const int PRIZE_CAT = 1;

	private const int PRIZE_COIN = 2;

	[SerializeField]
	private GameObject ButtonClose;

	[SerializeField]
	private GameObject ButtonFree;

	[SerializeField]
	private GameObject ButtonVideo;

	[SerializeField]
	private Text TextDialClock;

	[SerializeField]
	private Transform TransformDial;

	[SerializeField]
	private Image ImageOrnament;

	[SerializeField]
	private Image ImageCat;

	[SerializeField]
	private Text TextCoin;

	[SerializeField]
	private GameObject BoxPrefab;

	private bool _isPlaying;

	private bool _isDialEnable = true;

	private float _coin;

	private int _prize;

	private int _prizeOrnamentId;

	private int _prizeCatLevel;

	private float _prizeCoin;

	private void Start()
	{
		AddClickEvent(ButtonClose, OnClickEvent);
		AddClickEvent(ButtonFree, OnClickEvent);
		AddClickEvent(ButtonVideo, OnClickEvent);
	}

	public void ShowLuckyDraw()
	{
		MoveInScreen();
		_UpdateContent();
		if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Lottery))
		{
			PopupSpecialTutorial.Instance.ShowHand(ButtonFree, Vector3.zero, null, false);
		}
	}

	/// <summary>
	/// Seconds left of the pause after a video spin; a running pause also holds the video button.
	/// </summary>
	public void SetDialClockState(int time)
	{
		TextDialClock.text = time > 0 ? SystemTools.TimeStringNoHour(time) : string.Empty;
		if (time > 0)
		{
			_isDialEnable = false;
		}
	}

	public void SetButtonDialState(bool enable)
	{
		_isDialEnable = enable;
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (_isPlaying)
		{
			return;
		}
		if (gameObjectClick.Equals(ButtonClose))
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
			// Left without a spin, the tutorial starts over from PageClick's lottery button.
			if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Lottery))
			{
				PopupSpecialTutorial.Instance.Close();
				Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.None);
				SingletonMono<PageClick>.Instance.CheckShowTutorial();
			}
		}
		else if (gameObjectClick.Equals(ButtonFree) && PlayerPrefsManager.DialButtonFreeActive && _CheckStandHasEmpty())
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			PlayerPrefsManager.DialButtonFreeActive = false;
			PlayerPrefsManager.LuckyDrawDate = DateTime.Now;
			StartCoroutine(_Spin());
		}
		else if (gameObjectClick.Equals(ButtonVideo) && _isDialEnable && _CheckStandHasEmpty())
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			if (!Singleton<HAdShareStateManager>.Instance.IsLotteryEnable())
			{
				PopupFloatingTips.ShowTips(HLocalizationManager.Localize("lottery_video_limit"));
				return;
			}
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.Lottery, delegate
			{
				Singleton<HAdShareStateManager>.Instance.DoLottery();
				SetButtonDialState(false);
				SingletonMono<GameSystem>.Instance.StartLuckyDrawVideoTime();
				StartCoroutine(_Spin());
			});
		}
	}

	/// <summary>
	/// The piece prize needs an empty stand, so no spin starts without one.
	/// </summary>
	private bool _CheckStandHasEmpty()
	{
		if (SpawnBox.Instance.CheckStandHasEmpty(1))
		{
			return true;
		}
		SingletonMono<PopupManager>.Instance.ShowPopupNotEnoughLand();
		return false;
	}

	private IEnumerator _Spin()
	{
		_isPlaying = true;
		_prizeOrnamentId = PlayerPrefsManager.LastLotteryOrnamentID;
		_prizeCatLevel = PlayerPrefsManager.LuckyDrawCatID;
		_prizeCoin = _coin;
		// Without an ornament to upgrade the dial never stops on the ornament.
		_prize = UnityEngine.Random.Range(_prizeOrnamentId > 0 ? PRIZE_ORNAMENT : PRIZE_CAT, PRIZE_COIN + 1);
		if (PlayerPrefsManager.GainDialFirstReward && _prizeOrnamentId > 0)
		{
			_prize = PRIZE_ORNAMENT;
		}
		PlayerPrefsManager.GainDialFirstReward = false;
		PlayerPrefsManager.LuckyDrawNumber++;
		if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Lottery))
		{
			PopupSpecialTutorial.Instance.Close();
			Singleton<HSpecialTutorialManager>.Instance.Run(_prize == PRIZE_ORNAMENT ? HSpecialTutorialStep.Book : HSpecialTutorialStep.None);
			SingletonMono<PageClick>.Instance.CheckShowTutorial();
		}
		ButtonFree.SetActive(false);
		ButtonVideo.SetActive(true);
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.SpinStart);
		yield return new WaitForSeconds(1.7f);
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.SpinStop);
		TransformDial.localRotation = Quaternion.Euler(0f, 0f, -120f * _prize);
		_PayPrize();
		if (_prize == PRIZE_CAT)
		{
			PlayerPrefsManager.LuckyDrawCatID = 0;
		}
		_isPlaying = false;
		_UpdateContent();
		_OfferDouble();
	}

	private void _PayPrize()
	{
		if (_prize == PRIZE_ORNAMENT)
		{
			Singleton<OrnamentManager>.Instance.ReceiveOrnament(_prizeOrnamentId, 1);
		}
		else if (_prize == PRIZE_CAT)
		{
			CatStand stand = SingletonMono<CatObjectGroup>.Instance.CatStandList.Find(it => it.CatSit.childCount <= 0 && it.BoxSit.childCount <= 0);
			if (stand == null)
			{
				SingletonMono<PopupManager>.Instance.ShowPopupNotEnoughLand();
				return;
			}
			UnityEngine.Object.Instantiate(BoxPrefab).GetComponent<Box>().SetBoxData(0, _prizeCatLevel, stand.BoxSit, stand.CatSit);
			SingletonMono<CatObjectGroup>.Instance.SaveGroupState();
		}
		else
		{
			SingletonMono<GameInfo>.Instance.Money += _prizeCoin;
		}
	}

	/// <summary>
	/// Offered, as PopupAchievement offers its own, only where a second prize can still be taken.
	/// </summary>
	private void _OfferDouble()
	{
		string content;
		Sprite icon = null;
		if (_prize == PRIZE_ORNAMENT)
		{
			if (!Singleton<OrnamentManager>.Instance.CanUpgrade(_prizeOrnamentId))
			{
				return;
			}
			OrnamentData ornamentData = Singleton<OrnamentManager>.Instance.GetOrnament(_prizeOrnamentId);
			content = ornamentData.name;
			icon = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(ornamentData.icon);
		}
		else if (_prize == PRIZE_CAT)
		{
			if (!SpawnBox.Instance.CheckStandHasEmpty(1))
			{
				return;
			}
			content = Singleton<CatManager>.Instance.Name(_prizeCatLevel, SceneManager.GetActiveScene().buildIndex);
			icon = SingletonMono<AllCatSprite>.Instance.GetCatSprite(_prizeCatLevel);
		}
		else
		{
			content = SystemTools.ToUnitString(_prizeCoin);
		}
		var param = new PopupDoubleReward.Data
		{
			callback = flag =>
			{
				if (flag)
				{
					_PayPrize();
				}
			},
			adIndex = AD_BLOCKID_INDEX.DoubleLottery,
			sharePicture = null,
			shareDlogParam = null,
			content = content,
			icon = icon,
			txtVideo = HLocalizationManager.Localize("double_reward_btn_video"),
			title = HLocalizationManager.Localize("double_reward_title_double"),
		};
		SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDoubleReward", param);
	}

	/// <summary>
	/// Turns the free spin on again on a new day (the day test HAdShareStateManager uses) and draws
	/// the prizes that are due.
	/// </summary>
	private void _UpdateContent()
	{
		DateTime now = DateTime.Now;
		if (!PlayerPrefsManager.DialButtonFreeActive && _IsNewDay(PlayerPrefsManager.LuckyDrawDate, now))
		{
			PlayerPrefsManager.DialButtonFreeActive = true;
		}
		int ornamentId = PlayerPrefsManager.LastLotteryOrnamentID;
		if (ornamentId <= 0 || !Singleton<OrnamentManager>.Instance.CanUpgrade(ornamentId)
			|| _IsNewDay(DateTimeUtil.ToDateTime(PlayerPrefsManager.LastLotteryOrnamentRefreshTime), now))
		{
			ornamentId = Singleton<OrnamentManager>.Instance.RandomCanUpgradeOrnament();
			PlayerPrefsManager.LastLotteryOrnamentID = ornamentId;
			PlayerPrefsManager.LastLotteryOrnamentRefreshTime = DateTimeUtil.FromDateTime(now);
		}
		if (PlayerPrefsManager.LuckyDrawCatID <= 0)
		{
			// The level of an advanced box: MinLevel+1 to MinLevel+4.
			PlayerPrefsManager.LuckyDrawCatID = Mathf.Min(UnityEngine.Random.Range(PlayerPrefsManager.MinLevel + 1, PlayerPrefsManager.MinLevel + 5),
				SingletonMono<GameInfo>.Instance.GetGameMaxLevel());
		}
		_coin = PlayerPrefsManager.MoneyEarn * 1200;
		ImageOrnament.enabled = ornamentId > 0;
		if (ornamentId > 0)
		{
			ImageOrnament.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(Singleton<OrnamentManager>.Instance.GetOrnament(ornamentId).icon);
		}
		ImageCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(PlayerPrefsManager.LuckyDrawCatID);
		TextCoin.text = SystemTools.ToUnitString(_coin);
		ButtonFree.SetActive(PlayerPrefsManager.DialButtonFreeActive);
		ButtonVideo.SetActive(!PlayerPrefsManager.DialButtonFreeActive);
	}

	private bool _IsNewDay(DateTime lastTime, DateTime now)
	{
		return now.Day != lastTime.Day || now > lastTime.AddDays(1);
	}
}
