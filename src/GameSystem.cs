/*
 * Keeps the game's timed boosts and cooldowns running across sessions, and credits money earned
 * while the player was away. Each timer is an int of seconds behind a property whose setter saves
 * it to PlayerPrefsManager and pushes it to its popup, so every assignment updates storage and UI
 * together: a start call, a one-second coroutine tick or a catch-up step. On launch, Start
 * rebuilds each timer from its saved value minus the seconds since the saved leave or close time,
 * and restarts its countdown if time remains. On resume from a pause, the Math methods subtract
 * the time away from the live values instead.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameSystem : SingletonMono<GameSystem>
{
    /// <summary>
    /// Seconds granted by StartDoubleMoney, and the upper limit applied when a saved value is
    /// recovered. 1800 s is 30 minutes.
    /// </summary>
    public const int TIME_DOUBLE_MONEY = 1800;
    /// <summary>
    /// Seconds granted by StartAutoCombine, and the cap on a recovered value (three minutes).
    /// </summary>
    public const int TIME_AUTO_COMBINE = 180;
    public RectTransform Canvas1RectTransform,MoneyEarnGroupRectTransform;
    /// <summary>
    /// Seconds counted while the tutorial is finished and double money is off. Reset to 0 in every
    /// other case.
    /// </summary>
    private float TimerCheckDouble;
    /// <summary>
    /// When TimerCheckDouble reaches 240 s, the light animator is switched to its "Shining" clip.
    /// </summary>
    private float CheckDoubleMax = 240;

    [SerializeField] PopupDoubleMoney PopupDoubleMoneyScript;
    [SerializeField] PopupShop PopupShopScript;
    [SerializeField] Animator AnimatorLigth;
    [SerializeField] PopupUpgradeBox PopupUpgradeBoxScript;
    [SerializeField] PopupLuckyDraw PopUpLuckyDrawScript;

    // The running countdowns that a Stop method ends.
    private Coroutine _videoGiftTimeCoroutine, _upgradeCatLevelTimeCoroutine, _upgradeCatLevelVideoTimeCoroutine, _upgradeSpawnTimeCoroutine, _upgradeSpawnVideoTimeCoroutine;
    /// <summary>
    /// Backing fields in seconds. Assign through the properties, not these fields, or the value is
    /// neither saved nor shown.
    /// </summary>
    private int doublemoneytime, _autoCombineTime, videoGifttime, freeGiftTime, upgradeSpawnTime, upgradeSpawnVideoTime, upgradeCatLevelTime, upgradeCatLevelVideoTime, shopDiscountTime, shopDiscountVideoTime, luckyDrawVideoTime;
    /// <summary>
    /// The private setter saves the value and sets the popup text and slider. The slider is a
    /// fraction of 7200, so a full 1800 s shows as 0.25. The setter then refreshes the button and
    /// the PageClick state. Only this class can change the value.
    /// </summary>
    public int DoubleMoneyTime
    {
        get { return doublemoneytime; }

        private set
        {
            doublemoneytime = value;
            PlayerPrefsManager.DoubleMoneyTime = doublemoneytime;
            PopupDoubleMoneyScript.SetTextRemainTime(SystemTools.TimeString(doublemoneytime));
            PopupDoubleMoneyScript.SetSliderTime(doublemoneytime / 7200f);
            PopupDoubleMoneyScript.CheckButtonState(doublemoneytime);
            PageClick.Instance.ChangeDoubleMoneyState(doublemoneytime);
        }
    }
    /// <summary>
    /// Same write-through as DoubleMoneyTime. The slider also divides by 7200, so a full 180 s
    /// shows as 0.025.
    /// </summary>
    public int AutoCombineTime
    {
        get { return _autoCombineTime; }
        private set
        {
            _autoCombineTime = value;
            PlayerPrefsManager.AutoCombineTime = _autoCombineTime;
            PopupManager.Instance.popupAutoCombine.SetTextRemainTime(SystemTools.TimeString(_autoCombineTime));
            PopupManager.Instance.popupAutoCombine.SetSliderTime(_autoCombineTime / 7200f);
            PopupManager.Instance.popupAutoCombine.CheckButtonState(_autoCombineTime);
        }
    }
    /// <summary>
    /// Public setter, so other code can change the cooldown and still have it saved and shown in
    /// the shop.
    /// </summary>
    public int VideoGiftTime
    {
        get { return videoGifttime; }
        set
        {
            videoGifttime = value;
            PlayerPrefsManager.VideoGiftTime = videoGifttime;
            PopupShopScript.SetVideoGiftStatus(videoGifttime);
        }
    }
    /// <summary>
    /// The shop text is fed from the property after the field is set, so it shows the new value.
    /// </summary>
    public int FreeGiftTime
    {
        get { return freeGiftTime; }
        set
        {
            freeGiftTime = value;
            PlayerPrefsManager.FreeGiftTime = freeGiftTime;
            PopupShopScript.SetFreeGiftText(FreeGiftTime);
        }
    }
    /// <summary>
    /// Saved under PlayerPrefsManager.UpgradeSpawnTimeTime, which CheckUpgradeSpawnTime reads back.
    /// </summary>
    public int UpgradeSpawnTime
    {
        get { return upgradeSpawnTime; }
        set
        {
            upgradeSpawnTime = value;
            PlayerPrefsManager.UpgradeSpawnTimeTime = UpgradeSpawnTime;
            PopupUpgradeBoxScript.SetFreeSpawnLevelTime(upgradeSpawnTime);
        }
    }
    /// <summary>
    /// Saved under UpgradeSpawnTimeVideoTime. Shown through the same SetFreeSpawnLevelTime call as
    /// UpgradeSpawnTime, so the popup shows whichever of the two was written last.
    /// </summary>
    public int UpgradeSpawnVideoTime
    {
        get { return upgradeSpawnVideoTime; }
        set
        {
            upgradeSpawnVideoTime = value;
            PlayerPrefsManager.UpgradeSpawnTimeVideoTime = UpgradeSpawnVideoTime;
            PopupUpgradeBoxScript.SetFreeSpawnLevelTime(UpgradeSpawnVideoTime);
        }
    }
    /// <summary>
    /// Saved and passed to SetUpgradeCatLevelTime on every write, including each coroutine tick.
    /// </summary>
    public int UpgradeCatLevelTime
    {
        get { return upgradeCatLevelTime; }
        set
        {
            upgradeCatLevelTime = value;
            PlayerPrefsManager.UpgradeCatLevelTime = UpgradeCatLevelTime;
            PopupUpgradeBoxScript.SetUpgradeCatLevelTime(UpgradeCatLevelTime);
        }
    }
    /// <summary>
    /// Shares SetUpgradeCatLevelTime with UpgradeCatLevelTime, so the popup shows whichever was
    /// written last.
    /// </summary>
    public int UpgradeCatLevelVideoTime
    {
        get { return upgradeCatLevelVideoTime; }
        set
        {
            upgradeCatLevelVideoTime = value;
            PlayerPrefsManager.UpgradeCatLevelVideoTime = UpgradeCatLevelVideoTime;
            PopupUpgradeBoxScript.SetUpgradeCatLevelTime(UpgradeCatLevelVideoTime);
        }
    }
    /// <summary>
    /// Saved and shown through SetDiscountTimeText, which ShopDiscountVideoTime also uses.
    /// </summary>
    public int ShopDiscountTime
    {
        get { return shopDiscountTime; }
        set
        {
            shopDiscountTime = value;
            PlayerPrefsManager.ShopDiscountTime = ShopDiscountTime;
            PopupShopScript.SetDiscountTimeText(shopDiscountTime);
        }
    }
    /// <summary>
    /// Passed to the same SetDiscountTimeText as ShopDiscountTime.
    /// </summary>
    public int ShopDiscountVideoTime
    {
        get { return shopDiscountVideoTime; }
        set
        {
            shopDiscountVideoTime = value;
            PlayerPrefsManager.ShopDiscountVideoTime = ShopDiscountVideoTime;
            PopupShopScript.SetDiscountTimeText(ShopDiscountVideoTime);
        }
    }
    /// <summary>
    /// Each write sets the lucky-draw dial clock from the remaining seconds.
    /// </summary>
    public int LuckyDrawVideoTime
    {
        get { return luckyDrawVideoTime; }
        set
        {
            luckyDrawVideoTime = value;
            PlayerPrefsManager.LuckyDrawVideoTime = LuckyDrawVideoTime;
            PopUpLuckyDrawScript.SetDialClockState(LuckyDrawVideoTime);
        }
    }

	/// <summary>
	/// Loads scene 0 when the title has not run. SceneManager.LoadScene takes effect at the end of
	/// the frame, so the rest of Awake still runs. Copies the saved level, exp, money and earn rate
	/// into GameInfo before Start credits offline earnings.
	/// </summary>
	private void Awake()
	{
        if (!PlayerPrefsManager.IsRunTitle)
        {
            SceneManager.LoadScene(0);
        }
			
		GameInfo.Instance.Level = PlayerPrefsManager.Level;
        GameInfo.Instance.Exp = PlayerPrefsManager.Exp;
        GameInfo.Instance.Money = PlayerPrefsManager.Money;
        GameInfo.Instance.MoneyEarn = PlayerPrefsManager.MoneyEarn;
        // The shop exclamation is shown only when both gift cooldowns were saved as 0 and MaxLevel
        // is at least 6.
        if (PlayerPrefsManager.FreeGiftTime == 0 && PlayerPrefsManager.VideoGiftTime == 0 && PlayerPrefsManager.MaxLevel >= 6)
        {
            PageClick.Instance.ShowExclamationShop();
        }
    }

    /// <summary>
    /// MathBackEarn runs before the recover calls, so the double-rate part reads the boost saved at
    /// leaving.
    /// </summary>
    void Start()
    {
        Application.targetFrameRate = 60;
        MathBackEarn();
        // Double money and auto-combine measure elapsed time from CloseTime. The other timers
        // below measure it from LeaveTime. This file writes both at the same moments.
        CheckRecoverDoubleMoney();

        CheckRecoverAutoCombine();

        // A gift cooldown that is still running hides the shop exclamation that Awake may have
        // just shown.
        CheckRecoverVideoGiftTime();
        CheckRecoverFreeGiftTime();
        CheckRecoverShopDiscountTime();
        CheckRecoverShopDiscountVideoTime();

        CheckUpgradeCatLevelTime();
        CheckUpgradeCatLevelVideoTime();
        CheckUpgradeSpawnTime();
        CheckUpgradeSpawnVideoTime();

        CheckRecoverLuckyDrawVideoTime();
        MusicManager.Instance.PlayBGM(BGMName.Stage1, true);
        // Set only after every timer has been rebuilt from storage.
        PlayerPrefsManager.IsSetValue = true;
        CheckTutorial();
        PopupStartGame.CheckShowPopup();

		// Runs last, after the recovered timers and the startup popups are in place.
		StartCoroutine(_HideSplash());		
	}

    /// <summary>
    /// Waits 0.1 s, logs in through TrackUtil, then hides the splash about one second after Start.
    /// </summary>
    System.Collections.IEnumerator _HideSplash(){
		yield return new WaitForSeconds(0.1f);
		TrackUtil.Login();
		yield return new WaitForSeconds(0.9f);
		SDKUnityCore.instance.HideSplash();
    }

    /// <summary>
    /// Opens tutorial step 1 on every launch until PlayerPrefsManager.IsFinishTutorial is set.
    /// </summary>
    void CheckTutorial()
    {
        if (!PlayerPrefsManager.IsFinishTutorial)
        {
            PopupManager.Instance.ShowPopupTutorial(1);
        }
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back button, toggles the quit popup. It is
    /// ignored while IsLoading is true. The idle-light check runs every frame.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !PlayerPrefsManager.IsLoading)
        {
            if (PopupManager.Instance.popupQuitGame.IsShow)
            {
                PopupManager.Instance.popupQuitGame.ClosePage();
            }
            else
            {
                PopupManager.Instance.ShowPopupQuitGame();
            }
        }

        CheckDoubleMoneyNotActive();
    }

    /// <summary>
    /// Example: with the tutorial done and DoubleMoneyTime at 0, after 240 s of frames the light
    /// switches to "Shining". Comparing the current clip name stops Play from restarting the clip
    /// each frame. This relies on layer 0 always reporting at least one clip.
    /// </summary>
    void CheckDoubleMoneyNotActive()
    {
        if(!PlayerPrefsManager.IsFinishTutorial)
        {
            TimerCheckDouble = 0;
            return;
        }
        if (DoubleMoneyTime <= 0)
        {
            TimerCheckDouble += Time.deltaTime;
            if (TimerCheckDouble >= CheckDoubleMax)
            {
                if (AnimatorLigth.GetCurrentAnimatorClipInfo(0)[0].clip.name != "Shining")
                {
                    AnimatorLigth.Play("Shining");
                }
            }
        }
        else
        {
            // An active boost clears the idle count, so the four minutes start again once the
            // boost ends.
            TimerCheckDouble = 0;
            if (AnimatorLigth.GetCurrentAnimatorClipInfo(0)[0].clip.name != "StopShining")
            {
                AnimatorLigth.Play("StopShining");
            }
        }
    }

    /// <summary>
    /// Stamps the active scene and sets both leave and close time to one UnbiasedTime reading. The
    /// next launch's Start measures elapsed time from these.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefsManager.CurrentStage = SceneManager.GetActiveScene().buildIndex;
        PlayerPrefsManager.LeaveTime = UnbiasedTime.Instance.Now();
        PlayerPrefsManager.CloseTime = UnbiasedTime.Instance.Now();
        TrackUtil.Logout();
    }

    /// <summary>
    /// Going to background stamps the same times as quitting. Coming back starts the catch-up
    /// coroutine rather than rerunning Start.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        PlayerPrefsManager.CurrentStage = SceneManager.GetActiveScene().buildIndex;
        if (pause)
        {
            PlayerPrefsManager.LeaveTime = UnbiasedTime.Instance.Now();
            PlayerPrefsManager.CloseTime = UnbiasedTime.Instance.Now();
        }
        else
        {
            StartCoroutine(WaitUnbiasedTime());
        }
    }

    /// <summary>
    /// Waits 0.1 s before reading UnbiasedTime. MathBackEarn runs first, so it reads the
    /// double-money seconds saved at pause before MathDoubleMoneyTime subtracts the time away.
    /// </summary>
    IEnumerator WaitUnbiasedTime()
    {
        yield return new WaitForSeconds(0.1f);
        MathBackEarn();
        MathDoubleMoneyTime();
        MathAutoCombineTime();
        MathVideoGiftTime();
        MathFreeGiftTime();
        MathShopDiscountTime();
        MathShopDiscountVideoTime();
        MathUpgradeCatLevelTime();
        MathUpgradeCatLevelVideoTime();
        MathUpgradeSpawnTime();
        MathUpgradeSpawnVideoTime();
        MathLuckyDrawVideoTime();
    }

    /// <summary>
    /// Credits money earned while away. It does nothing before the tutorial is finished, or for 60
    /// s or less away. Time away is capped at 7200 s.
    /// </summary>
    void MathBackEarn()
    {
        if(!PlayerPrefsManager.IsFinishTutorial)
            return;
        // Skipped when PrironorAdController reports a recently finished video for -1.
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(-1))
		{
			return;
		}

        float earnMoney = 0;

        // Elapsed whole seconds since LeaveTime. The TimeSpan is truncated to int.
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;

        Debug.Log("NowTime:" + UnbiasedTime.Instance.Now() + "/nLevelTime: " + PlayerPrefsManager.LeaveTime);

        if (totalSecond <= 60)
            return;

        if (totalSecond >= 7200)
        {
            totalSecond = 7200;
        }
        float rate = 0.2f;
        // Both branches give the same rate of 0.2, so every level earns 0.2 of the saved MoneyEarn
        // per second.
        if (PlayerPrefsManager.MaxLevel > 25 && PlayerPrefsManager.MaxLevel < 32)
            rate = 0.2f;
        float MoneyEarn = PlayerPrefsManager.MoneyEarn;
        // From MaxLevel 46 up, a fixed earn figure replaces the saved MoneyEarn.
        if (PlayerPrefsManager.MaxLevel >= 46)
        {
            MoneyEarn = 4.6437573e+15f;
        }
        // Seconds covered by the saved boost earn at double rate. Example: 3000 s away, MoneyEarn
        // 10, saved boost 1000 s gives 2000*10*0.2 + 1000*10*0.2*2 = 4000 + 4000 = 8000.
        if(totalSecond - PlayerPrefsManager.DoubleMoneyTime > 0)
            earnMoney = (totalSecond - PlayerPrefsManager.DoubleMoneyTime) * MoneyEarn * rate + (PlayerPrefsManager.DoubleMoneyTime) * MoneyEarn * rate * 2;
        // When the saved boost covers all the time away, everything is doubled. Example: 600 s
        // away with 1000 s of boost at MoneyEarn 10 gives 600*10*0.2*2 = 2400.
        if (totalSecond - PlayerPrefsManager.DoubleMoneyTime <= 0)
            earnMoney = totalSecond * MoneyEarn * rate*2;
        Debug.Log(string.Format("Time span total second:{0} Earn:{1}", totalSecond, earnMoney));

        // A zero or negative result credits nothing and shows no popup.
        if(earnMoney > 0)
        {
            GameInfo.Instance.Money += earnMoney;
            PopupManager.Instance.ShowPopupBackEarn(earnMoney, totalSecond);
            // If the special tutorial popup is open, its sequence is run to step None and the
            // popup is closed.
            if(PopupSpecialTutorial.Instance.IsShow)
            {
                HSpecialTutorialManager.Instance.Run(HSpecialTutorialStep.None);
                PopupSpecialTutorial.Instance.Close();
            }
            TrackUtil.CustomEvent("offline_show", string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Skipped when the DoubleCoin video finished recently, which leaves that boost untouched.
    /// Otherwise subtracts the seconds since CloseTime and clamps at 0. A running
    /// RunDoubleMoneyTime then sees 0 and exits.
    /// </summary>
    void MathDoubleMoneyTime()
    {
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.DoubleCoin))
		{
			return;
		}
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.CloseTime.Ticks).TotalSeconds;
        DoubleMoneyTime -= totalSecond;

		if(DoubleMoneyTime <= 0)
		{
			DoubleMoneyTime = 0;
		}
    }

    /// <summary>
    /// Example: 1500 s saved and 600 s away restores 900 s and starts the countdown. Mathf.Min caps
    /// any larger saved value at 1800. Nothing left sets 0 without starting a coroutine.
    /// </summary>
    void CheckRecoverDoubleMoney()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.CloseTime.Ticks).TotalSeconds;

        if (PlayerPrefsManager.DoubleMoneyTime - totalSecond > 0)
        {
            DoubleMoneyTime = Mathf.Min(TIME_DOUBLE_MONEY, PlayerPrefsManager.DoubleMoneyTime - totalSecond);
            StartCoroutine(RunDoubleMoneyTime());
        }
        else
        {
            DoubleMoneyTime = 0;
        }

        Debug.Log("RecoverDoubleMoneyTime:" + SystemTools.TimeString(DoubleMoneyTime));
    }

    /// <summary>
    /// Skipped after a recent AutoCombine video. Otherwise it reduces the live timer by the time
    /// since CloseTime, clamped at 0.
    /// </summary>
    void MathAutoCombineTime()
    {
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.AutoCombine))
		{
			return;
		}
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.CloseTime.Ticks).TotalSeconds;
        AutoCombineTime -= totalSecond;

		if(AutoCombineTime <= 0)
		{
			AutoCombineTime = 0;
		}
    }

    /// <summary>
    /// Example: 180 s saved and 200 s away leaves -20, so the timer is set to 0 and no countdown
    /// starts.
    /// </summary>
    void CheckRecoverAutoCombine()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.CloseTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.AutoCombineTime - totalSecond > 0)
        {
            AutoCombineTime = Mathf.Min(TIME_AUTO_COMBINE, PlayerPrefsManager.AutoCombineTime - totalSecond);
            StartCoroutine(RunAutoCombineTime());
        }
        else
        {
            AutoCombineTime = 0;
        }

        Debug.Log("RecoverAutoCombineTime:" + SystemTools.TimeString(AutoCombineTime));
    }

    void CheckRecoverUnbiasedTime(int saveT, int nowT, Action OnStart)
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.CloseTime.Ticks).TotalSeconds;

        if (saveT - totalSecond > 0)
        {
            nowT = saveT - totalSecond;
            OnStart?.Invoke();
        }
        else
        {
            nowT = 0;
        }
    }

    /// <summary>
    /// Grants the full 1800 s and starts a countdown that ticks the value down once per second.
    /// </summary>
    public void StartDoubleMoney()
    {
        DoubleMoneyTime = TIME_DOUBLE_MONEY;

        StartCoroutine(RunDoubleMoneyTime());
    }

    /// <summary>
    /// The timer is set before CatObjectGroup.CheckAutoCombine is called, so the combine check runs
    /// with auto-combine already active.
    /// </summary>
    public void StartAutoCombine()
    {
        AutoCombineTime = TIME_AUTO_COMBINE;

        StartCoroutine(RunAutoCombineTime());
        CatObjectGroup.Instance.CheckAutoCombine();
    }

    /// <summary>
    /// WaitForSeconds follows scaled time. Each decrement goes through the setter, so prefs and the
    /// popup update every second. The final 0 settles the value once the loop ends.
    /// </summary>
    IEnumerator RunDoubleMoneyTime()
    {
        while (DoubleMoneyTime > 0)
        {
            yield return new WaitForSeconds(1);
            DoubleMoneyTime--;
        }

        DoubleMoneyTime = 0;
    }

    /// <summary>
    /// Same loop as RunDoubleMoneyTime, with no finish callback.
    /// </summary>
    IEnumerator RunAutoCombineTime()
    {
        while (AutoCombineTime > 0)
        {
            yield return new WaitForSeconds(1);
            AutoCombineTime--;
        }
        AutoCombineTime = 0;
    }
    /// <summary>
    /// Has no recent-video check, unlike most Math methods. Subtracts the seconds since LeaveTime
    /// and clamps at 0.
    /// </summary>
    void MathVideoGiftTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        VideoGiftTime -= totalSecond;

        if(VideoGiftTime <= 0)
        {
            VideoGiftTime = 0;
        }
    }

    /// <summary>
    /// The coroutine handle is kept so StopVideoGiftTime can end this countdown.
    /// </summary>
    void CheckRecoverVideoGiftTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.VideoGiftTime - totalSecond > 0)
        {
            VideoGiftTime = PlayerPrefsManager.VideoGiftTime - totalSecond;
            PageClick.Instance.HideExclamationShop();
            _videoGiftTimeCoroutine = StartCoroutine(RunVideoGiftTime());
        }
        else
        {
            VideoGiftTime = 0;
        }

        Debug.Log("RecoverFreeGiftTime:" + SystemTools.TimeString(VideoGiftTime));
    }

    /// <summary>
    /// Two-hour cooldown. The handle stored here is the one StopVideoGiftTime stops.
    /// </summary>
    public void StartVideoGiftTime()
    {
        VideoGiftTime = 7200;
        PageClick.Instance.HideExclamationShop();
        _videoGiftTimeCoroutine = StartCoroutine(RunVideoGiftTime());
    }

    /// <summary>
    /// Zeroes the cooldown first, so prefs and the shop update even while the coroutine is being
    /// stopped. Needs a stored handle from a start or recovery.
    /// </summary>
    public void StopVideoGiftTime()
    {
        VideoGiftTime = 0;
        StopCoroutine(_videoGiftTimeCoroutine);
    }

    /// <summary>
    /// Counts the video-gift cooldown down once per second until it reaches 0.
    /// </summary>
    IEnumerator RunVideoGiftTime()
    {
        while(VideoGiftTime > 0)
        {
            yield return new WaitForSeconds(1);
            VideoGiftTime--;
        }
        VideoGiftTime = 0;

    }

    /// <summary>
    /// Skipped after a recent GiftBox video. Otherwise it subtracts the time since LeaveTime,
    /// clamped at 0.
    /// </summary>
    void MathFreeGiftTime()
    {
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.GiftBox))
		{
			return;
		}
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        FreeGiftTime -= totalSecond;

        if(FreeGiftTime <= 0)
        {
            FreeGiftTime = 0;
        }
    }

    /// <summary>
    /// No handle is kept here, and this file has no stop method for the free gift.
    /// </summary>
    void CheckRecoverFreeGiftTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.FreeGiftTime - totalSecond > 0)
        {
            FreeGiftTime = PlayerPrefsManager.FreeGiftTime - totalSecond;
            PageClick.Instance.HideExclamationShop();
            StartCoroutine(RunFreeGiftTime());
        }
        else
        {
            FreeGiftTime = 0;
        }

        Debug.Log("RecoverFreeGiftTime:" + SystemTools.TimeString(FreeGiftTime));
    }

    /// <summary>
    /// Two-hour free-gift cooldown. Hides the shop exclamation while it runs.
    /// </summary>
    public void StartFreeGiftTime()
    {
        FreeGiftTime = 7200;
        PageClick.Instance.HideExclamationShop();
        StartCoroutine(RunFreeGiftTime());
    }

    /// <summary>
    /// Counts the free-gift cooldown down once per second.
    /// </summary>
    IEnumerator RunFreeGiftTime()
    {
        while (FreeGiftTime > 0)
        {
            yield return new WaitForSeconds(1);
            FreeGiftTime--;
        }
        FreeGiftTime = 0;

    }

    /// <summary>
    /// Skipped after a recent AdvanceBox video.
    /// </summary>
    void MathUpgradeCatLevelTime()
    {
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.AdvanceBox))
		{
			return;
		}
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        UpgradeCatLevelTime -= totalSecond;

		if(UpgradeCatLevelTime <= 0)
		{
			UpgradeCatLevelTime = 0;
		}
    }

    /// <summary>
    /// Example: 600 s saved and 250 s away resumes at 350 s and stores the handle for
    /// StopUpgradeCatLevelTime.
    /// </summary>
    void CheckUpgradeCatLevelTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.UpgradeCatLevelTime - totalSecond > 0)
        {
            UpgradeCatLevelTime = PlayerPrefsManager.UpgradeCatLevelTime - totalSecond;
            _upgradeCatLevelTimeCoroutine = StartCoroutine(RunUpgradeCatLevelTime());
        }
        else
        {
            UpgradeCatLevelTime = 0;
        }

        Debug.Log("RecoverUpgradeCatLevelTime:" + SystemTools.TimeString(UpgradeCatLevelTime));
    }

    /// <summary>
    /// Ten-minute timer, with the handle stored for StopUpgradeCatLevelTime.
    /// </summary>
    public void StartUpgradeCatLevelTime()
    {
        UpgradeCatLevelTime = 600;

        _upgradeCatLevelTimeCoroutine = StartCoroutine(RunUpgradeCatLevelTime());
    }

    /// <summary>
    /// A countdown stopped here never reaches OnUpgradeCatTimeFinish, because that call sits after
    /// the loop.
    /// </summary>
    public void StopUpgradeCatLevelTime()
    {
        UpgradeCatLevelTime = 0;

        StopCoroutine(_upgradeCatLevelTimeCoroutine);
    }

    /// <summary>
    /// Calls PopupUpgradeBoxScript.OnUpgradeCatTimeFinish only when the loop runs out on its own.
    /// The onFinish parameter is not invoked.
    /// </summary>
    IEnumerator RunUpgradeCatLevelTime(Action onFinish = null)
    {
        while (UpgradeCatLevelTime > 0)
        {
            yield return new WaitForSeconds(1);
            UpgradeCatLevelTime--;
        }

        UpgradeCatLevelTime = 0;

        PopupUpgradeBoxScript.OnUpgradeCatTimeFinish();
    }

    /// <summary>
    /// Has no recent-video check. Subtracts the time since LeaveTime, clamped at 0.
    /// </summary>
    void MathUpgradeCatLevelVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        UpgradeCatLevelVideoTime -= totalSecond;
        if(UpgradeCatLevelVideoTime <= 0)
        {
            UpgradeCatLevelVideoTime = 0;
        }
    }

    /// <summary>
    /// Restores the remainder and keeps the handle for StopUpgradeCatLevelVideoTime.
    /// </summary>
    void CheckUpgradeCatLevelVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if(PlayerPrefsManager.UpgradeCatLevelVideoTime - totalSecond > 0)
        {
            UpgradeCatLevelVideoTime = PlayerPrefsManager.UpgradeCatLevelVideoTime - totalSecond;
            _upgradeCatLevelVideoTimeCoroutine = StartCoroutine(RunUpgradeCatLevelVideoTime());
        }
        else
        {
            UpgradeCatLevelVideoTime = 0;
        }

        Debug.Log("RecoverUpgradeCatLevelVideoTime:" + SystemTools.TimeString(UpgradeCatLevelVideoTime));
    }

    /// <summary>
    /// Two-hour timer with its handle stored.
    /// </summary>
    public void StartUpgradeCatLevelVideoTime()
    {
        UpgradeCatLevelVideoTime = 7200;
        _upgradeCatLevelVideoTimeCoroutine = StartCoroutine(RunUpgradeCatLevelVideoTime());
    }

    /// <summary>
    /// Zeroes and stops the stored countdown. Requires an earlier start or recovery.
    /// </summary>
    public void StopUpgradeCatLevelVideoTime()
    {
        UpgradeCatLevelVideoTime = 0;
        StopCoroutine(_upgradeCatLevelVideoTimeCoroutine);
    }

    /// <summary>
    /// Counts down once per second, with no finish callback.
    /// </summary>
    IEnumerator RunUpgradeCatLevelVideoTime()
    {
        while(UpgradeCatLevelVideoTime > 0)
        {
            yield return new WaitForSeconds(1);
            UpgradeCatLevelVideoTime--;
        }
        UpgradeCatLevelVideoTime = 0;
    }

    /// <summary>
    /// Skipped after a recent Accelerate video.
    /// </summary>
    void MathUpgradeSpawnTime()
    {
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.Accelerate))
		{
			return;
		}
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        UpgradeSpawnTime -= totalSecond;

		if(UpgradeSpawnTime <= 0)
		{
			UpgradeSpawnTime = 0;
		}
    }

    /// <summary>
    /// Reads the UpgradeSpawnTimeTime key that the UpgradeSpawnTime setter writes.
    /// </summary>
    void CheckUpgradeSpawnTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.UpgradeSpawnTimeTime - totalSecond > 0)
        {
            UpgradeSpawnTime = PlayerPrefsManager.UpgradeSpawnTimeTime - totalSecond;
            _upgradeSpawnTimeCoroutine = StartCoroutine(RunUpgradeSpawnTime());
        }
        else
        {
            UpgradeSpawnTime = 0;
        }

        Debug.Log("RecoverUpgradeSpawnTime:" + SystemTools.TimeString(UpgradeSpawnTime));

    }

    /// <summary>
    /// Two-minute timer, with the handle stored for StopUpgradeSpawnTime.
    /// </summary>
    public void StartUpgradeSpawnTime()
    {
        UpgradeSpawnTime = 120;
        _upgradeSpawnTimeCoroutine = StartCoroutine(RunUpgradeSpawnTime());
    }

    /// <summary>
    /// Stopping here skips OnUpgradeSpawnTimeFinish.
    /// </summary>
    public void StopUpgradeSpawnTime()
    {
        UpgradeSpawnTime = 0;
        StopCoroutine(_upgradeSpawnTimeCoroutine);

    }

    /// <summary>
    /// OnUpgradeSpawnTimeFinish runs only when the countdown reaches 0 by itself.
    /// </summary>
    IEnumerator RunUpgradeSpawnTime()
    {
        while(UpgradeSpawnTime > 0)
        {
            yield return new WaitForSeconds(1);
            UpgradeSpawnTime--;
        }
        UpgradeSpawnTime = 0;

        PopupUpgradeBoxScript.OnUpgradeSpawnTimeFinish();
    }

    /// <summary>
    /// Has no recent-video check. Subtracts the time since LeaveTime, clamped at 0.
    /// </summary>
    void MathUpgradeSpawnVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        UpgradeSpawnVideoTime -= totalSecond;
        if(UpgradeSpawnVideoTime <= 0)
        {
            UpgradeSpawnVideoTime = 0;
        }
    }

    /// <summary>
    /// Reads the UpgradeSpawnTimeVideoTime key written by the property setter.
    /// </summary>
    void CheckUpgradeSpawnVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.UpgradeSpawnTimeVideoTime - totalSecond > 0)
        {
            UpgradeSpawnVideoTime = PlayerPrefsManager.UpgradeSpawnTimeVideoTime - totalSecond;
            _upgradeSpawnVideoTimeCoroutine = StartCoroutine(RunUpgradeSpawnVideoTime());
        }
        else
        {
            UpgradeSpawnVideoTime = 0;
        }

        Debug.Log("RecoverUpgradeSpawnVideoTime:" + SystemTools.TimeString(UpgradeSpawnVideoTime));
    }

    /// <summary>
    /// Two-hour timer with its handle stored.
    /// </summary>
    public void StartUpgradeSpawnVideoTime()
    {
        UpgradeSpawnVideoTime = 7200;
        _upgradeSpawnVideoTimeCoroutine = StartCoroutine(RunUpgradeSpawnVideoTime());
    }

    /// <summary>
    /// Zeroes and stops the stored countdown.
    /// </summary>
    public void StopUpgradeSpawnVideoTime()
    {
        UpgradeSpawnVideoTime = 0;
        StopCoroutine(_upgradeSpawnVideoTimeCoroutine);

    }

    /// <summary>
    /// Counts down once per second, with no finish callback.
    /// </summary>
    IEnumerator RunUpgradeSpawnVideoTime()
    {
        while (UpgradeSpawnVideoTime > 0)
        {
            yield return new WaitForSeconds(1);
            UpgradeSpawnVideoTime--;
        }
        UpgradeSpawnVideoTime = 0;
    }

    /// <summary>
    /// Reduces the live value by the time since LeaveTime, clamped at 0.
    /// </summary>
    void MathShopDiscountVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        ShopDiscountVideoTime -= totalSecond;
        if(ShopDiscountVideoTime <= 0)
        {
            ShopDiscountVideoTime = 0;
        }
    }

    /// <summary>
    /// Resumes the remainder. No handle is kept.
    /// </summary>
    void CheckRecoverShopDiscountVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        if (PlayerPrefsManager.ShopDiscountVideoTime - totalSecond > 0)
        {
            ShopDiscountVideoTime = PlayerPrefsManager.ShopDiscountVideoTime - totalSecond;
            StartCoroutine(RunShopDiscountVideoTime());
        }
        else
        {
            ShopDiscountVideoTime = 0;
        }

        Debug.Log("RecoverDiscountVideoTIme:" + SystemTools.TimeString(ShopDiscountVideoTime));
    }

    /// <summary>
    /// Two-hour timer, started without storing a handle.
    /// </summary>
    public void StartShopDiscountVideoTime()
    {
        ShopDiscountVideoTime = 7200;
        StartCoroutine(RunShopDiscountVideoTime());
    }

    /// <summary>
    /// Counts down once per second, with no finish callback.
    /// </summary>
    IEnumerator RunShopDiscountVideoTime()
    {
        while (ShopDiscountVideoTime > 0)
        {
            yield return new WaitForSeconds(1);
            ShopDiscountVideoTime--;
        }
        ShopDiscountVideoTime = 0;
    }

    /// <summary>
    /// Reduces the live value by the time since LeaveTime, clamped at 0.
    /// </summary>
    void MathShopDiscountTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        ShopDiscountTime -= totalSecond;

        if(ShopDiscountTime <= 0)
        {
            ShopDiscountTime = 0;
        }
    }

    /// <summary>
    /// Logs now, the leave time and the elapsed seconds before deciding whether a discount remains.
    /// </summary>
    void CheckRecoverShopDiscountTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;

        Debug.Log("NowTime:" + UnbiasedTime.Instance.Now() + "/nLevelTime: " + PlayerPrefsManager.LeaveTime + "TimeSpan:" + totalSecond);

        if (PlayerPrefsManager.ShopDiscountTime - totalSecond > 0)
        {
            ShopDiscountTime = PlayerPrefsManager.ShopDiscountTime - totalSecond;
            StartCoroutine(RunShopDiscount());
        }
        else
        {
            ShopDiscountTime = 0;
        }

        Debug.Log("RecoverDiscountTIme:" + SystemTools.TimeString(ShopDiscountTime));
    }

    /// <summary>
    /// Five-minute discount window.
    /// </summary>
    public void StartShopDiscountTime()
    {
        ShopDiscountTime = 300;

        StartCoroutine(RunShopDiscount());
    }

    /// <summary>
    /// Calls PopupShopScript.OnShopDiscountTimeFinish when the countdown reaches 0.
    /// </summary>
    IEnumerator RunShopDiscount()
    {
        while (ShopDiscountTime > 0)
        {
            yield return new WaitForSeconds(1);
            ShopDiscountTime--;
        }
        ShopDiscountTime = 0;

        PopupShopScript.OnShopDiscountTimeFinish();
    }

    /// <summary>
    /// Skipped after a recent Lottery video.
    /// </summary>
    void MathLuckyDrawVideoTime()
    {
        if(PrironorAdController.GetInstance().IsFinishVideoRecently(AD_BLOCKID_INDEX.Lottery))
		{
			return;
		}
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;
        LuckyDrawVideoTime -= totalSecond;
		if(LuckyDrawVideoTime <= 0)
		{
			LuckyDrawVideoTime = 0;
		}
    }

    /// <summary>
    /// Resumes the dial wait if saved seconds remain after the time away.
    /// </summary>
    void CheckRecoverLuckyDrawVideoTime()
    {
        int totalSecond = (int)new TimeSpan(UnbiasedTime.Instance.Now().Ticks - PlayerPrefsManager.LeaveTime.Ticks).TotalSeconds;

        if (PlayerPrefsManager.LuckyDrawVideoTime - totalSecond > 0)
        {
            LuckyDrawVideoTime = PlayerPrefsManager.LuckyDrawVideoTime - totalSecond;
            StartCoroutine(RunLuckyDrawVideoTime());
        }
        else
        {
            LuckyDrawVideoTime = 0;
        }

        Debug.Log("RecoverLuckyDrawVideoTime:" + SystemTools.TimeString(LuckyDrawVideoTime));
    }

    /// <summary>
    /// Five-second wait before the dial can be used again.
    /// </summary>
    public void StartLuckyDrawVideoTime()
    {
        LuckyDrawVideoTime = 5;

        StartCoroutine(RunLuckyDrawVideoTime());
    }

    /// <summary>
    /// Turns the dial button back on once the wait reaches 0.
    /// </summary>
    IEnumerator RunLuckyDrawVideoTime()
    {
        while (LuckyDrawVideoTime > 0)
        {
            yield return new WaitForSeconds(1);
            LuckyDrawVideoTime--;
        }
        LuckyDrawVideoTime = 0;

        PopUpLuckyDrawScript.SetButtonDialState(true);
    }
}
