/*
 * Drives one cat on the board. SetCatData places it in a sit, starts its periodic EarnMoney loop
 * and shows its ornaments. The mouse handlers lift the cat onto the "Drag Cat" sorting layer and
 * make it follow the pointer. On release, every other stand near the drop point is tested, and
 * CheckStandChild swaps sits with a cat or box already there, or takes an empty stand. When the
 * swapped cat has the same level below the game maximum, it is destroyed and DoCatCondo levels
 * this cat up. Ornament visuals are refreshed on the manager's event while the cat exists.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cat : MonoBehaviour {
	[SerializeField]
	private Transform CatTransform;
	public int Level { get; private set; }
	public Transform CatSit;
	public Transform BoxSit;
	[SerializeField]
	private Animator CatAnimator;
	[SerializeField]
	private SpriteRenderer CatSpriteRenderer;
	[SerializeField]
	private SpriteRenderer[] _ornamentsRenderer;
	private float Proportion;
	[SerializeField]
	private GameObject MoneyEarnPrefab;
	[SerializeField]
	private GameObject FuseLightPrefab;

	private void Start () {
		// Height over width, rounded to two places. For example, 2340/1080 gives 2.17, which
		// selects the tall-screen drag bounds, and 1920/1080 gives 1.78.
		Proportion = (float)Math.Round((float)Screen.height / Screen.width, 2);
		// Paired with the unsubscription in OnDestroy, so a destroyed cat is not called by the
		// manager's event.
		Singleton<OrnamentManager>.Instance.onOrnamentUpdated += Instance_onOrnamentUpdated;
	}

	private void OnDestroy () {
		Singleton<OrnamentManager>.Instance.onOrnamentUpdated -= Instance_onOrnamentUpdated;
	}

	private void Instance_onOrnamentUpdated () {
		_UpdateCatOrnament();
	}

	/// <summary>
	/// Level is clamped to 1 through the game maximum. The cat is snapped to the sit's origin, and
	/// its earning loop starts here, once per call.
	/// </summary>
	public void SetCatData (int level, Transform catSit, Transform boxSit) {
		Level = level;
		if (Level < 1) {
			Level = 1;
		}
		if (Level > SingletonMono<GameInfo>.Instance.GetGameMaxLevel()) {
			Level = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
		}
		CatSit = catSit;
		BoxSit = boxSit;
		CatTransform.SetParent(catSit);
		CatTransform.localPosition = Vector3.zero;
		CatAnimator.Play(string.Format("Lv{0}_Wink", Level.ToString()));
		SingletonMono<CatObjectGroup>.Instance.CheckEarn();
		StartCoroutine(EarnMoney());
		_UpdateCatOrnament();
	}

	/// <summary>
	/// Each ornament id for this level maps to the renderer slot with the same index. Owned ones
	/// get their sprite and are shown, unowned ones are hidden. Slots past the list, or every slot
	/// when the list is null, are disabled.
	/// </summary>
	private void _UpdateCatOrnament () {
		var catOrnaments = Singleton<OrnamentManager>.Instance.GetCatOrnament(Level);

		int activeCount = 0;
		if (catOrnaments != null) {
			activeCount = catOrnaments.Count;
			for (int i = 0; i < activeCount; i++) {
				if (Singleton<OrnamentManager>.Instance.IsOwned(catOrnaments[i])) {
					var ornamentData = Singleton<OrnamentManager>.Instance.GetOrnament(catOrnaments[i]);
					_ornamentsRenderer[i].sprite =
						SingletonMono<AllCatSprite>.Instance.GetOrnamentPhotoSprite(ornamentData.photo);
					_ornamentsRenderer[i].enabled = true;
					// A positive pos gives local z +1, anything else gives -1.
					_ornamentsRenderer[i].transform.localPosition =
						ornamentData.pos > 0 ? Vector3.forward : Vector3.back;
				}
				else {
					_ornamentsRenderer[i].enabled = false;
				}
			}
		}
		for (int i = activeCount; i < _ornamentsRenderer.Length; i++) {
			_ornamentsRenderer[i].enabled = false;
		}
	}

	private void OnMouseDown () {
		if (SingletonMono<PopupManager>.Instance.HasOtherPageShow() || PlayerPrefsManager.IsRunTutorial) {
			return;
		}
		// The int overload excludes the upper bound, so the values are 0, 1 or 2, one per drag
		// sound.
		switch (UnityEngine.Random.Range(0, 3)) {
			case 0:
				SingletonMono<MusicManager>.Instance.PlaySound(SoundName.DragCat1);
				break;
			case 1:
				SingletonMono<MusicManager>.Instance.PlaySound(SoundName.DragCat2);
				break;
			case 2:
				SingletonMono<MusicManager>.Instance.PlaySound(SoundName.DragCat3);
				break;
		}
		CatSpriteRenderer.sortingLayerName = "Drag Cat";
		for (var i = 0; i < _ornamentsRenderer.Length; i++) {
			_ornamentsRenderer[i].sortingLayerName = "Drag Cat";
		}
		CatAnimator.Play(string.Format("Lv{0}_Drag", Level.ToString()));
		SingletonMono<CatObjectGroup>.Instance.ShowMask(Level, this);
	}

	private void OnMouseDrag () {
		if (SingletonMono<PopupManager>.Instance.HasOtherPageShow() || PlayerPrefsManager.IsRunTutorial) {
			// While a popup or the tutorial blocks input, the cat tweens back to its sit and
			// leaves the drag state, as if it were released.
			CatTransform.DOLocalMove(Vector3.zero, 0.1f);
			CatSpriteRenderer.sortingLayerName = "Cat";
			for (var i = 0; i < _ornamentsRenderer.Length; i++) {
				_ornamentsRenderer[i].sortingLayerName = "Cat";
			}
			CatAnimator.Play(string.Format("Lv{0}_Wink", Level.ToString()));
			SingletonMono<CatObjectGroup>.Instance.HideMask();
			return;
		}
		// The pointer is converted to world space and z is forced to 0.
		CatTransform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		CatTransform.position = Vector3.right * CatTransform.position.x + Vector3.up * CatTransform.position.y +
			Vector3.forward * 0.0f;
		// Until the tutorial is finished, x is held in [-1.2, 5], and y in [-2, 0] on tall screens
		// or [0, 2.4] otherwise.
		if (!PlayerPrefsManager.IsFinishTutorial) {
			if (CatTransform.position.x <= -1.2f) {
				CatTransform.position = Vector3.right * -1.2f + Vector3.up * CatTransform.position.y +
					Vector3.forward * 0.0f;
			}
			if (CatTransform.position.x >= 5.0f) {
				CatTransform.position = Vector3.right * 5.0f + Vector3.up * CatTransform.position.y +
					Vector3.forward * 0.0f;
			}
			if (Proportion >= 2.0f) {
				if (CatTransform.position.y <= -2.0f) {
					CatTransform.position = Vector3.right * CatTransform.position.x + Vector3.up * -2.0f +
						Vector3.forward * 0.0f;
				}
				if (CatTransform.position.y >= 0.0f) {
					CatTransform.position = Vector3.right * CatTransform.position.x + Vector3.up * 0.0f +
						Vector3.forward * 0.0f;
				}
			}
			else {
				if (CatTransform.position.y <= 0.0f) {
					CatTransform.position = Vector3.right * CatTransform.position.x + Vector3.up * 0.0f +
						Vector3.forward * 0.0f;
				}
				if (CatTransform.position.y >= 2.4f) {
					CatTransform.position = Vector3.right * CatTransform.position.x + Vector3.up * 2.4f +
						Vector3.forward * 0.0f;
				}
			}
		}
	}

	/// <summary>
	/// No tutorial check here, so a release during the tutorial still restores the layers and tests
	/// the stands.
	/// </summary>
	private void OnMouseUp () {
		if (SingletonMono<PopupManager>.Instance.HasOtherPageShow()) {
			return;
		}
		CatSpriteRenderer.sortingLayerName = "Cat";
		for (var i = 0; i < _ornamentsRenderer.Length; i++) {
			_ornamentsRenderer[i].sortingLayerName = "Cat";
		}
		CatAnimator.Play(string.Format("Lv{0}_Wink", Level.ToString()));
		// The cat's own stand is skipped. Every other stand is tested in list order, and each
		// match reparents the cat again.
		for (int i = 0; i < SingletonMono<CatObjectGroup>.Instance.CatStandList.Count; i++) {
			if (CatSit == SingletonMono<CatObjectGroup>.Instance.CatStandList[i].CatSit) {
				continue;
			}
			CheckStand(i);
		}
		// This tweens to the origin of whichever sit the cat is parented to now.
		CatTransform.DOLocalMove(Vector3.zero, 0.1f);
		SingletonMono<CatObjectGroup>.Instance.HideMask();
		SingletonMono<CatObjectGroup>.Instance.SaveGroupStateNextFrame();
	}

	/// <summary>
	/// A stand matches when the cat lies within 1.5 units of its CatSit on both x and y.
	/// </summary>
	private void CheckStand (int index) {
		float x = SingletonMono<CatObjectGroup>.Instance.CatStandList[index].CatSit.position.x;
		float y = SingletonMono<CatObjectGroup>.Instance.CatStandList[index].CatSit.position.y;
		if (CatTransform.position.x >= x - 1.5f) {
			if (CatTransform.position.x <= x + 1.5f) {
				if (CatTransform.position.y >= y - 1.5f) {
					if (CatTransform.position.y <= y + 1.5f) {
						CheckStandChild(SingletonMono<CatObjectGroup>.Instance.CatStandList[index].CatSit,
							SingletonMono<CatObjectGroup>.Instance.CatStandList[index].BoxSit);
					}
				}
			}
		}
	}

	/// <summary>
	/// The cat's old sits are saved first so an occupant can take them. A cat found at the target
	/// trades sits with this one. Otherwise a box at the target's BoxSit trades sits and is
	/// re-parented. An empty target simply gives its sits to this cat. This cat then moves under
	/// the target catSit.
	/// </summary>
	private void CheckStandChild (Transform catSit, Transform boxSit) {
		Transform tempCatSit = CatSit;
		Transform tempBoxSit = BoxSit;
		Cat cat = null;
		Box box = null;
		if (catSit.childCount > 0) {
			cat = catSit.GetChild(0).GetComponent<Cat>();
			if (cat != null) {
				CatSit = cat.CatSit;
				BoxSit = cat.BoxSit;
				cat.CatSit = tempCatSit;
				cat.BoxSit = tempBoxSit;
				cat.transform.SetParent(cat.CatSit);
				cat.transform.DOLocalMove(Vector3.zero, 0.1f);
				// A merge needs equal levels and a level below the maximum, so two top-level cats
				// only swap.
				if (cat.Level == Level && Level < SingletonMono<GameInfo>.Instance.GetGameMaxLevel()) {
					Destroy(cat.gameObject);
					DoCatCondo();
				}
			}
		}
		else if (boxSit.childCount > 0) {
			box = boxSit.GetChild(0).GetComponent<Box>();
			if (box != null) {
				CatSit = box.CatSit;
				BoxSit = box.BoxSit;
				box.CatSit = tempCatSit;
				box.BoxSit = tempBoxSit;
				box.transform.SetParent(box.BoxSit);
				box.transform.DOLocalMove(Vector3.zero, 0.1f);
			}
		}
		else {
			CatSit = catSit;
			BoxSit = boxSit;
		}
		CatTransform.SetParent(catSit);
	}

	public void CatCondo () {
		DoCatCondo();
	}

	/// <summary>
	/// Levels the cat up by one with a scale pop from 0 to 1 over 0.25 s. It updates the daily
	/// task, fuse counters, shop state and earnings.
	/// </summary>
	private void DoCatCondo () {
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.FuseCat);
		Instantiate(FuseLightPrefab, CatSit.position, Quaternion.identity);
		// The experience flight uses the level before the increment.
		SingletonMono<GameInfo>.Instance.DoFlyExp(Level, transform.position);
		Level++;
		CatTransform.localScale = Vector3.zero;
		CatTransform.DOScale(Vector3.one, 0.25f);
		CatAnimator.Play(string.Format("Lv{0}_Wink", Level.ToString()));
		Singleton<HDailyTaskManager>.Instance.IncProgress(HDailyTaskManager.Type.UnlockAdvanceCat, Level);
		if (Level > PlayerPrefsManager.MaxLevel) {
			PlayerPrefsManager.MaxLevel = Level;
			PopupAchievement.Instance.AddReachCatLevel();
			SingletonMono<PopupManager>.Instance.ShowPopupNewCat(Level);
			// From level 6 upward, levels 7 and 11 are excluded here and from shop unlocking
			// below.
			if (Level >= 6 && Level != 7 && Level != 11) {
				SingletonMono<PageClick>.Instance.ShowExclamationShop();
			}
			// Sums every purchase count, so the tracking event carries player level, formatted
			// money and total buys.
			int times = 0;
			var buyTimes = PlayerPrefsManager.BuyTimes;
			for (int i = 0; i < buyTimes.Count; i++) {
				times += buyTimes[i];
			}
			string param = string.Concat(PlayerPrefsManager.Level, ",", SystemTools.ToUnitString(PlayerPrefsManager.Money), ",",
				times);
			TrackUtil.CustomEvent("cat_up", Level.ToString(), string.Empty, param);
		}
		SingletonMono<PageClick>.Instance.ChangeShopState(PlayerPrefsManager.MaxLevel >= 6);
		PlayerPrefsManager.FuseTimes++;
		PopupAchievement.Instance.AddFuseTimes();
		if (Level != 7 && Level != 11) {
			PopupShop.Instance.UnlockShopElement(Level);
		}
		SingletonMono<CatObjectGroup>.Instance.CheckEarn();
		if (!PlayerPrefsManager.IsFinishTutorial) {
			SingletonMono<PopupManager>.Instance.ClosePopupTutorialStep4();
		}
		_UpdateCatOrnament();
	}

	/// <summary>
	/// Every 3 s the cat adds Earn × 3, doubled while DoubleMoneyTime is positive, times the coin
	/// multiplier. For example, Earn 10, doubling on and a multiplier of 1.5 add 90, while the
	/// floating text shows 30. The text appears only in Board mode.
	/// </summary>
	private IEnumerator EarnMoney () {
		while (true) {
			yield return new WaitForSeconds(3.0f);
			float totalGet = Singleton<CatManager>.Instance.Earn(Level, SceneManager.GetActiveScene().buildIndex) * 3.0f;
			SingletonMono<GameInfo>.Instance.Money += totalGet *
			((PlayerPrefsManager.DoubleMoneyTime > 0) ? 2 : 1) * (Singleton<HFloatingManager>.Instance.GetDurationCoinMultiply());
			if (SingletonMono<HCatSceneManager>.Instance != null
				&& SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Board) {
				Instantiate(MoneyEarnPrefab).GetComponent<MoneyEarn>().SetMoneyEarn(
					UIPosition.WorldToUI(SingletonMono<GameSystem>.Instance.Canvas1RectTransform,
					CatTransform.position), totalGet);
			}
		}
	}

	/// <summary>
	/// Both IAP methods set Level to MinLevel and replay the wink clip for that level.
	/// </summary>
	public void IAPUpgradeCat () {
		Level = PlayerPrefsManager.MinLevel;
		CatAnimator.Play(string.Format("Lv{0}_Wink", Level.ToString()));
	}

	public void IAPDegradeCat () {
		Level = PlayerPrefsManager.MinLevel;
		CatAnimator.Play(string.Format("Lv{0}_Wink", Level.ToString()));
	}
}
