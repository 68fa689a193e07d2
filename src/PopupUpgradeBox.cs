/*
 * Upgrades the spawned boxes: the box level (MinLevel, one level a step) and the spawn interval
 * (SpawnTime, one second a step), each up to the limit Table/PrironorPurchaseData gives for the
 * highest furniture level reached. Each upgrade has a free button and a video button. The free one
 * works when its 7200 s wait is over (UpgradeCatLevelVideoTime, UpgradeSpawnVideoTime) and starts
 * it again; the video one (AdvanceBox, Accelerate) works when its short wait is over and starts it
 * from the ad's callback (UpgradeCatLevelTime 600 s, UpgradeSpawnTime 120 s), which are the timers
 * GameSystem keeps from counting the ad's own time away for those slots. A higher MinLevel brings
 * the boxes and pieces on the board below it up to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupUpgradeBox : Popup
{
	[SerializeField]
	private GameObject ButtonClose;

	[SerializeField]
	private Text TextBoxLevel;

	[SerializeField]
	private GameObject ButtonBoxFree;

	[SerializeField]
	private Text TextBoxFree;

	[SerializeField]
	private GameObject ButtonBoxVideo;

	[SerializeField]
	private Text TextBoxVideo;

	[SerializeField]
	private Text TextSpawnTime;

	[SerializeField]
	private GameObject ButtonSpawnFree;

	[SerializeField]
	private Text TextSpawnFree;

	[SerializeField]
	private GameObject ButtonSpawnVideo;

	[SerializeField]
	private Text TextSpawnVideo;

	private void Start()
	{
		AddClickEvent(ButtonClose, OnClickEvent);
		AddClickEvent(ButtonBoxFree, OnClickEvent);
		AddClickEvent(ButtonBoxVideo, OnClickEvent);
		AddClickEvent(ButtonSpawnFree, OnClickEvent);
		AddClickEvent(ButtonSpawnVideo, OnClickEvent);
	}

	public void ShowUpgradeBox()
	{
		MoveInScreen();
		_UpdateContent();
	}

	/// <summary>
	/// Both spawn timers call this each second, so the texts are read from GameSystem.
	/// </summary>
	public void SetFreeSpawnLevelTime(int time)
	{
		_UpdateContent();
	}

	/// <summary>
	/// Both box-level timers call this each second, so the texts are read from GameSystem.
	/// </summary>
	public void SetUpgradeCatLevelTime(int time)
	{
		_UpdateContent();
	}

	public void OnUpgradeCatTimeFinish()
	{
		_UpdateContent();
	}

	public void OnUpgradeSpawnTimeFinish()
	{
		_UpdateContent();
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		GameSystem gameSystem = SingletonMono<GameSystem>.Instance;
		if (gameObjectClick.Equals(ButtonClose))
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
		}
		else if (gameObjectClick.Equals(ButtonBoxFree) && gameSystem.UpgradeCatLevelVideoTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			if (_CheckCanUpgrade(_CanUpgradeBox()))
			{
				_UpgradeBox();
				gameSystem.StartUpgradeCatLevelVideoTime();
			}
		}
		else if (gameObjectClick.Equals(ButtonBoxVideo) && gameSystem.UpgradeCatLevelTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			if (_CheckCanUpgrade(_CanUpgradeBox()))
			{
				PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.AdvanceBox, delegate
				{
					_UpgradeBox();
					gameSystem.StartUpgradeCatLevelTime();
				});
			}
		}
		else if (gameObjectClick.Equals(ButtonSpawnFree) && gameSystem.UpgradeSpawnVideoTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			if (_CheckCanUpgrade(_CanUpgradeSpawn()))
			{
				_UpgradeSpawn();
				gameSystem.StartUpgradeSpawnVideoTime();
			}
		}
		else if (gameObjectClick.Equals(ButtonSpawnVideo) && gameSystem.UpgradeSpawnTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			if (_CheckCanUpgrade(_CanUpgradeSpawn()))
			{
				PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.Accelerate, delegate
				{
					_UpgradeSpawn();
					gameSystem.StartUpgradeSpawnTime();
				});
			}
		}
	}

	private bool _CheckCanUpgrade(bool canUpgrade)
	{
		if (!canUpgrade)
		{
			PopupFloatingTips.ShowTips(HLocalizationManager.Localize("upgrade_max"));
		}
		return canUpgrade;
	}

	private bool _CanUpgradeBox()
	{
		return PlayerPrefsManager.MinLevel < (int)Singleton<LDPurchaseDataManager>.Instance.UpgradeBox(PlayerPrefsManager.MaxLevel, SceneManager.GetActiveScene().buildIndex);
	}

	private bool _CanUpgradeSpawn()
	{
		return PlayerPrefsManager.SpawnTime > (int)Singleton<LDPurchaseDataManager>.Instance.SpawnTime(PlayerPrefsManager.MaxLevel, SceneManager.GetActiveScene().buildIndex);
	}

	private void _UpgradeBox()
	{
		PlayerPrefsManager.MinLevel++;
		CatObjectGroup catObjectGroup = SingletonMono<CatObjectGroup>.Instance;
		for (int i = 0; i < catObjectGroup.CatStandList.Count; i++)
		{
			Box box = catObjectGroup.CatStandList[i].GetComponentInChildren<Box>();
			if (box != null && box.SpawnLevel < PlayerPrefsManager.MinLevel)
			{
				box.IAPUpgradeLevel();
			}
			Cat cat = catObjectGroup.CatStandList[i].GetComponentInChildren<Cat>();
			if (cat != null && cat.Level < PlayerPrefsManager.MinLevel)
			{
				cat.IAPUpgradeCat();
			}
		}
		catObjectGroup.SaveGroupState();
		catObjectGroup.CheckEarn();
		_UpdateContent();
	}

	private void _UpgradeSpawn()
	{
		PlayerPrefsManager.SpawnTime--;
		_UpdateContent();
	}

	private void _UpdateContent()
	{
		GameSystem gameSystem = SingletonMono<GameSystem>.Instance;
		TextBoxLevel.text = PlayerPrefsManager.MinLevel.ToString();
		TextBoxFree.text = _TimeText(gameSystem.UpgradeCatLevelVideoTime);
		TextBoxVideo.text = _TimeText(gameSystem.UpgradeCatLevelTime);
		TextSpawnTime.text = PlayerPrefsManager.SpawnTime.ToString();
		TextSpawnFree.text = _TimeText(gameSystem.UpgradeSpawnVideoTime);
		TextSpawnVideo.text = _TimeText(gameSystem.UpgradeSpawnTime);
	}

	private string _TimeText(int time)
	{
		return time > 0 ? SystemTools.TimeString(time) : string.Empty;
	}
}
