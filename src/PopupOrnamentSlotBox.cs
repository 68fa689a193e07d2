/*
 * Runs a timed slot-machine reveal that draws a random upgradable ornament, offers one extra spin
 * behind a video ad, and grants everything drawn when the popup closes. ShowSlotBox resets the
 * session and starts the first spin. _PlaySlot hides the controls, waits 1.7 seconds, and then
 * _UpdateContentAfterSpin draws and shows the result. _isFirstSpin limits the offer to the first
 * result, and _isPlaying blocks closing mid-spin. Drawn ids pile up in _ornamentIds and reach
 * OrnamentManager only in _CloseSlotBox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupOrnamentSlotBox : Popup
{
	[SerializeField]
	private Text _txtContent;

	[SerializeField]
	private Image _imgIcon;

	[SerializeField]
	private Text _txtName;

	[SerializeField]
	private Animator _slotAnimator;

	[SerializeField]
	private GameObject _btnPlay;

	[SerializeField]
	private GameObject _conReward;

	[SerializeField]
	private GameObject _conSlot;

	[SerializeField]
	private GameObject _btnClose;

	[SerializeField]
	private GameObject _fxOpenBox;

	[SerializeField]
	private Image _imgRare;

	/// <summary>
	/// The box object handed in by the caller; it is destroyed on close only when at least one
	/// ornament was drawn.
	/// </summary>
	private GameObject _readyBox;

	private bool _isPlaying;

	private bool _isFirstSpin;

	/// <summary>
	/// Ids drawn this session, including a repeat of the same id; ShowSlotBox clears the list and
	/// _CloseSlotBox grants each entry once.
	/// </summary>
	private List<int> _ornamentIds = new List<int>();

	private void Start()
	{
		EventTriggerListener.Get(_btnPlay).onClick += _OnClickBtnPlay;
		EventTriggerListener.Get(_btnClose).onClick += _OnClickBtnClose;
	}

	private void _OnClickBtnClose(GameObject go)
	{
		if (!_isPlaying)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			_CloseSlotBox();
		}
	}

	private void _OnClickBtnPlay(GameObject go)
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		// The second spin starts only from inside the ad controller's callback, not directly from
		// the click.
		PrironorAdController.GetInstance().CheckAndShowVideoAd(2, delegate
		{
			StartCoroutine(_PlaySlot());
		});
	}

	public void ShowSlotBox(GameObject readyBox)
	{
		MoveInScreen();
		_ornamentIds.Clear();
		_readyBox = readyBox;
		_isFirstSpin = true;
		StartCoroutine(_PlaySlot());
	}

	private IEnumerator _PlaySlot()
	{
		_isPlaying = true;
		_UpdateContentBeforeSpin();
		_slotAnimator.SetBool("Spin", value: true);
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.SpinStart);
		// The fixed wait stands in for the spin animation; the result is drawn only after it ends.
		yield return new WaitForSeconds(1.7f);
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.SpinStop);
		_UpdateContentAfterSpin();
		_slotAnimator.SetBool("Spin", value: false);
		_isPlaying = false;
	}

	private void _UpdateContentBeforeSpin()
	{
		_imgIcon.enabled = false;
		_txtName.text = HLocalizationManager.Localize("ornament_reward_building");
		_txtContent.text = string.Empty;
		// Close and play stay hidden for the whole spin, so the player can neither close nor start
		// another spin before the result is in.
		_btnClose.SetActive(value: false);
		_btnPlay.SetActive(value: false);
		_conReward.SetActive(value: false);
		_conSlot.SetActive(value: true);
		_imgRare.enabled = false;
	}

	private void _UpdateContentAfterSpin()
	{
		int ornamentId = Singleton<OrnamentManager>.Instance.RandomCanUpgradeOrnament();
		// A result of zero or less means nothing could be drawn. The icon then stays hidden and
		// nothing is recorded, but the reward panel and close button still appear.
		if (ornamentId > 0)
		{
			OrnamentData ornamentData = Singleton<OrnamentManager>.Instance.GetOrnament(ornamentId);
			_imgIcon.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(ornamentData.icon);
			_imgIcon.enabled = true;
			_txtName.text = ornamentData.name;
			_imgRare.enabled = ornamentData.rare > 0;
			_ornamentIds.Add(ornamentId);
		}
		_btnClose.SetActive(value: true);
		_conReward.SetActive(value: true);
		_conSlot.SetActive(value: false);
		// The extra-spin offer appears only after the first spin of a session; _isFirstSpin is
		// cleared right after, so the ad spin never offers another.
		if (_isFirstSpin && _IsCanReceiveMore(ornamentId))
		{
			_btnPlay.SetActive(value: true);
			_txtContent.text = HLocalizationManager.Localize("ornament_reward_more");
		}
		else
		{
			_btnPlay.SetActive(value: false);
			_txtContent.text = string.Empty;
		}
		_isFirstSpin = false;
	}

	/// <summary>
	/// Sums LevelCountMap over the levels below each rarity's max level to get the count that maxes
	/// out a normal or rare ornament; with counts 2 and 3 and a max level of 2, the total is 5.
	/// Then returns true at the first ornament, among cats the player has reached, that is unowned
	/// or still under its total, the drawn one counting its drawn copy.
	/// </summary>
	private bool _IsCanReceiveMore(int id)
	{
		int normalTotal = 0;
		int rareTotal = 0;
		for (int i = 0; i < Singleton<OrnamentManager>.Instance.MaxLevelByRare(0); i++)
		{
			normalTotal += OrnamentManager.LevelCountMap[i];
		}
		for (int j = 0; j < Singleton<OrnamentManager>.Instance.MaxLevelByRare(1); j++)
		{
			rareTotal += OrnamentManager.LevelCountMap[j];
		}
		List<int> ornamentIds = Singleton<OrnamentManager>.Instance.ornamentIds;
		for (int k = 0; k < ornamentIds.Count; k++)
		{
			// Ornaments whose catId is above the player's highest reached level are skipped.
			if (Singleton<OrnamentManager>.Instance.GetOrnament(ornamentIds[k]).catId > PlayerPrefsManager.MaxLevel)
			{
				continue;
			}
			int maxTotal = (Singleton<OrnamentManager>.Instance.GetOrnament(ornamentIds[k]).rare <= 0) ? normalTotal : rareTotal;
			OwnedOrnament ownedOrnament = Singleton<OrnamentManager>.Instance.GetOwnedOrnament(ornamentIds[k]);
			if (ownedOrnament == null)
			{
				return true;
			}
			if (ownedOrnament.id == id && ownedOrnament.totalCount < maxTotal - 1)
			{
				return true;
			}
			if (ownedOrnament.id != id && ownedOrnament.totalCount < maxTotal)
			{
				return true;
			}
		}
		return false;
	}

	private void _CloseSlotBox()
	{
		MoveOutScreen();
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.OpenBox);
		// Rewards are granted and the ready box destroyed only if something was drawn; the daily
		// open-box task advances on every close.
		if (_ornamentIds.Count > 0)
		{
			for (int i = 0; i < _ornamentIds.Count; i++)
			{
				Singleton<OrnamentManager>.Instance.ReceiveOrnament(_ornamentIds[i], 1);
			}
			if (_readyBox != null)
			{
				Object.Destroy(_readyBox);
				SingletonMono<CatObjectGroup>.Instance.SaveGroupStateNextFrame();
			}
		}
		Singleton<HDailyTaskManager>.Instance.IncProgress(HDailyTaskManager.Type.OpenBox);
	}
}
