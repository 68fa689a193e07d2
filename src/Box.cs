/*
 * Manages a box on the board, from when it is placed until it is opened. SetBoxData clamps the
 * type and spawn level, parents the box to its slot and starts PlayDrop, which hands off to an
 * endless PlayShake loop. A click is ignored while another page or the tutorial is showing.
 * Otherwise the box either opens at once through CommonDo, which spawns a Cat and destroys the
 * box, or it hands this GameObject to a popup chosen by BoxType.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Box : MonoBehaviour {
	[SerializeField]
	private Transform BoxTransform;
	[SerializeField]
	private SpriteRenderer BoxSpriteRenderer;
	[SerializeField]
	private GameObject CatPrefab;
	[SerializeField]
	private GameObject ParitcleOpenBox;
	/// <summary>
	/// Only 0 to 4 survive SetBoxData. Type 0 opens directly, types 1 to 3 go through slot popups
	/// and type 4 goes through the gold box popup.
	/// </summary>
	public int BoxType { get; private set; }
	public int SpawnLevel;
	public Transform BoxSit;
	public Transform CatSit;
	[SerializeField]
	private Sprite[] BoxSprite = new Sprite[3];

	/// <summary>
	/// The drop coroutine starts before the fields are set, because it only touches BoxTransform.
	/// It runs synchronously up to its first yield.
	/// </summary>
	public void SetBoxData (
		int boxType,
		int spawnLevel,
		Transform boxSit,
		Transform catSit) {
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.BoxShow);
		BoxTransform.SetParent(boxSit);
		StartCoroutine(PlayDrop());
		BoxType = boxType;
		if (BoxType > 4 || BoxType < 0) {
			BoxType = 0;
		}
		SpawnLevel = spawnLevel;
		if (SpawnLevel < 1) {
			SpawnLevel = 1;
		}
		// The clamps run in order, so MinLevel wins over the game maximum. For example, spawnLevel
		// 0 with MinLevel 3 becomes 1 and then 3.
		if (SpawnLevel > SingletonMono<GameInfo>.Instance.GetGameMaxLevel()) {
			SpawnLevel = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
		}
		if (SpawnLevel < PlayerPrefsManager.MinLevel) {
			SpawnLevel = PlayerPrefsManager.MinLevel;
		}
		BoxSit = boxSit;
		CatSit = catSit;
		BoxSpriteRenderer.sprite = BoxSprite[BoxType];
	}

	/// <summary>
	/// The box starts 0.25 units above its slot, falls in 0.15 s, bounces to 0.0625 and lands
	/// again, about 0.45 s in all, before the idle shake begins.
	/// </summary>
	private IEnumerator PlayDrop () {
		BoxTransform.localPosition = Vector3.up * 0.25f;
		BoxTransform.DOLocalMove(Vector3.zero, 0.15f);
		yield return new WaitForSeconds(0.15f);
		BoxTransform.DOLocalMove(Vector3.up * 0.0625f, 0.15f);
		yield return new WaitForSeconds(0.15f);
		BoxTransform.localPosition = Vector3.up * 0.0625f;
		BoxTransform.DOLocalMove(Vector3.zero, 0.15f);
		yield return new WaitForSeconds(0.15f);
		StartCoroutine(PlayShake());
	}

	/// <summary>
	/// Every 3 s the box wiggles about ±5 degrees on z for roughly 0.4 s, then resets to upright.
	/// The loop ends only when the coroutine stops with the object.
	/// </summary>
	private IEnumerator PlayShake () {
		while (true) {
			yield return new WaitForSeconds(3.0f);
			BoxTransform.localRotation = Quaternion.identity;
			BoxTransform.DORotate(Vector3.forward * -5.0f, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.zero, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.forward * 5.0f, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.zero * -5.0f, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.forward * -5.0f, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.zero, 0.1f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.forward * 5.0f, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.DORotate(Vector3.zero, 0.05f);
			yield return new WaitForSeconds(0.05f);
			BoxTransform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// The slot popups receive the box's sits and this GameObject. Type 3 falls back to the slot
	/// popup when no ornament can be upgraded.
	/// </summary>
	public void OnMouseDown () {
		if (SingletonMono<PopupManager>.Instance.HasOtherPageShow() || PlayerPrefsManager.IsRunTutorial) {
			return;
		}
		if (BoxType == 0) {
			CommonDo();
		}
		else if (BoxType == 1 || BoxType == 2) {
			SingletonMono<PopupManager>.Instance.
				ShowPopupSlotBox(BoxType, CatSit, BoxSit, gameObject);
		}
		else if (BoxType == 3) {
			if (Singleton<OrnamentManager>.Instance.IsCanUpgradeOrnaments()) {
				SingletonMono<PopupManager>.Instance.ShowPopupOrnamentSlotBox(gameObject);
			}
			else {
				SingletonMono<PopupManager>.Instance.
					ShowPopupSlotBox(BoxType, CatSit, BoxSit, gameObject);
			}
		}
		else if (BoxType == 4) {
			SingletonMono<PopupManager>.Instance.ShowHPopup("PopupGoldBox", gameObject);
		}
	}

	public void TutorialCommonDo () {
		CommonDo();
	}

	/// <summary>
	/// Spawns a cat of SpawnLevel at this box's sits, then bumps the open count and achievement and
	/// runs the group checks.
	/// </summary>
	private void CommonDo () {
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.OpenBox);
		GameObject cat = Instantiate(CatPrefab);
		cat.GetComponent<Cat>().SetCatData(SpawnLevel, CatSit, BoxSit);
		SingletonMono<CatObjectGroup>.Instance.SaveGroupState();
		Instantiate(ParitcleOpenBox, cat.transform.position, Quaternion.Euler(-90.0f, 0.0f, 0.0f));
		PlayerPrefsManager.OpenBoxTimes++;
		PopupAchievement.Instance.AddOpenBoxes();
		SingletonMono<CatObjectGroup>.Instance.CheckNoMoreMove();
		// Unity defers Destroy to the end of the frame, so the auto-combine check and tracking
		// below still run.
		Destroy(gameObject);
		SingletonMono<CatObjectGroup>.Instance.CheckAutoCombine();
		TrackUtil.CustomEvent("common_box", PlayerPrefsManager.OpenBoxTimes.ToString());
	}

	/// <summary>
	/// The upgrade and degrade methods both reset SpawnLevel to MinLevel.
	/// </summary>
	public void IAPUpgradeLevel () {
		SpawnLevel = PlayerPrefsManager.MinLevel;
	}

	public void IAPDegrateLevel () {
		SpawnLevel = PlayerPrefsManager.MinLevel;
	}

}
