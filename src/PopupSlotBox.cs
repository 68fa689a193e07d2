/*
 * Opens an advanced, luxury or (with no ornament left to upgrade) ornament box. ShowSlotBox titles
 * the page after the box type and spins for 1.7 seconds, the wait PopupOrnamentSlotBox uses; then
 * it shows the piece of the box's SpawnLevel and opens the box the way Box does: the piece takes
 * the box's stand, the board is saved, the box goes, the open counts go up and no-more-move and
 * auto-combine are checked. Closing is blocked while the spin runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupSlotBox : Popup
{
	[SerializeField]
	private GameObject ButtonClose;

	[SerializeField]
	private Text TextTitle;

	[SerializeField]
	private Image ImageCat;

	[SerializeField]
	private Text TextName;

	[SerializeField]
	private GameObject CatPrefab;

	private Transform _catSit;

	private Transform _boxSit;

	private GameObject _readyBox;

	private bool _isPlaying;

	private void Start()
	{
		AddClickEvent(ButtonClose, OnClickEvent);
	}

	public void ShowSlotBox(int boxType, Transform catSit, Transform boxSit, GameObject readyBox)
	{
		MoveInScreen();
		_catSit = catSit;
		_boxSit = boxSit;
		_readyBox = readyBox;
		TextTitle.text = HLocalizationManager.Localize("box_name_" + boxType);
		StartCoroutine(_PlaySlot(readyBox.GetComponent<Box>().SpawnLevel));
	}

	private IEnumerator _PlaySlot(int level)
	{
		_isPlaying = true;
		ImageCat.enabled = false;
		TextName.text = string.Empty;
		ButtonClose.SetActive(false);
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.SpinStart);
		yield return new WaitForSeconds(1.7f);
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.SpinStop);
		ImageCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(level);
		ImageCat.enabled = true;
		TextName.text = Singleton<CatManager>.Instance.Name(level, SceneManager.GetActiveScene().buildIndex);
		_OpenBox(level);
		ButtonClose.SetActive(true);
		_isPlaying = false;
	}

	private void _OpenBox(int level)
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.OpenBox);
		GameObject cat = Object.Instantiate(CatPrefab);
		cat.GetComponent<Cat>().SetCatData(level, _catSit, _boxSit);
		SingletonMono<CatObjectGroup>.Instance.SaveGroupState();
		PlayerPrefsManager.OpenBoxTimes++;
		PopupAchievement.Instance.AddOpenBoxes();
		Singleton<HDailyTaskManager>.Instance.IncProgress(HDailyTaskManager.Type.OpenBox);
		SingletonMono<CatObjectGroup>.Instance.CheckNoMoreMove();
		// As in Box, the box is still on its stand until the end of the frame.
		Object.Destroy(_readyBox);
		SingletonMono<CatObjectGroup>.Instance.CheckAutoCombine();
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals(ButtonClose) && !_isPlaying)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
		}
	}
}
