/*
 * Drives a five-step tutorial overlay. ShowTutorialStep1 hides the main game UI and disables
 * SpawnBox. Each step's click handler acts on the scene, slides the popup out and starts WaitShow,
 * which sets IsRunTutorial, waits half a second and asks PopupManager to show the next step
 * number; ShowTutorialStep2 to 4 clear IsRunTutorial again. Step1Click creates Box1 and Step2Click
 * creates Box2, which Step2Click and Step3Click in turn call TutorialCommonDo on, so the steps
 * must run in order or those fields are still null. Step5Click marks the tutorial finished and
 * restores the hidden UI.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class PopupTutorial : Popup
{
	/// <summary>
	/// Set by Awake to the latest instance; the public setter lets other code replace or clear it.
	/// </summary>
	private static PopupTutorial instance = null;
	public static PopupTutorial Instance{ get { return instance; } set{ instance = value; } }
	[SerializeField]private GameObject BoxPrefab;
	[SerializeField]private RectTransform ImageBackStackRectTransform;
	[SerializeField]private RectTransform ImageTutorialBackRectTransform;
	[SerializeField]private Image ImageTutorialBack;
	/// <summary>
	/// Entries 0 to 3 serve steps 2 to 5 in order; the X array is used instead when Proportion is 2
	/// or more.
	/// </summary>
	[SerializeField]private Sprite[] SpriteTutorialBack = new Sprite[4];
	[SerializeField]private Sprite[] SpriteTutorialBackX = new Sprite[4];
	[SerializeField]private Text TextInfo;
	[SerializeField]private GameObject ButtonNext;
	[SerializeField]private RectTransform ButtonNextRectTransform;
	[SerializeField]private GameObject ImageClickStep2;
	[SerializeField]private RectTransform ImageClickStep2RectTransform;
	[SerializeField]private GameObject ImageClickStep3;
	[SerializeField]private RectTransform ImageClickStep3RectTransform;
	[SerializeField]private GameObject ImageClickStep5;
	[SerializeField]private RectTransform ImageClickStep5RectTransform;
	[SerializeField]private GameObject BottomLeftGroup;
	[SerializeField]private GameObject BottomRightGroup;
	[SerializeField]private GameObject TopCenterGroup;
	[SerializeField]private GameObject ButtonUpgrade;
	[SerializeField]private GameObject ButtonSpawnBox;
	[SerializeField]private GameObject CenterGrayBack1;
	[SerializeField]private GameObject CenterGrayBack2;
	[SerializeField]private RectTransform ImageHandRectTransform;
	[SerializeField]private Animator ImageHandAnimator;
	[SerializeField]private RectTransform RectTransformRealHand;
	[SerializeField]private RectTransform RectTransformRealCLickBox;
	/// <summary>
	/// Extra objects that ShowTutorialStep1 deactivates and Step5Click reactivates along with the
	/// named groups.
	/// </summary>
	[SerializeField]private GameObject[] _others;
	public int Step;
	/// <summary>
	/// Screen height over width rounded to two places, e.g. 1920 high by 1080 wide gives 1.78 and
	/// 2340 by 1080 gives 2.17; it stays 0 until Start runs, so a step shown earlier takes the
	/// under-2 layouts.
	/// </summary>
	private float Proportion;
	private Box Box1;
	private Box Box2;
	//-------------------------------------Unity main function-----------------------------
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		AddClickEvent (ButtonNext, Step1Click);
		AddClickEvent (ImageClickStep2, Step2Click);
		AddClickEvent (ImageClickStep3, Step3Click);
		AddClickEvent (ImageClickStep5, Step5Click);
		// Casting height to float keeps the division from truncating, e.g. integer 1920/1080 would
		// give 1.
		Proportion = (float)Math.Round((float)Screen.height/Screen.width,2);
	}
	//-------------------------------------Public function----------------------------
	public void ShowTutorialStep1()
	{
		Step = 1;
		TextInfo.text = Singleton<LocaliztionManager>.Instance.LocaliztionText (1200018);
		ImageBackStackRectTransform.anchoredPosition = Vector2.zero;
		// Unused elements are parked 10000 units to the right instead of being deactivated; each
		// step brings back only the ones it uses.
		ImageTutorialBackRectTransform.anchoredPosition = Vector2.right * 10000;
		ButtonNextRectTransform.anchoredPosition = Vector2.right * 0 + Vector2.up * -575;
		ImageClickStep2RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep3RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep5RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageHandRectTransform.anchoredPosition = Vector2.right * 10000;
		BottomLeftGroup.SetActive (false);
		BottomRightGroup.SetActive (false);
		TopCenterGroup.SetActive (false);
		ButtonUpgrade.SetActive (false);
		ButtonSpawnBox.SetActive (false);
		CenterGrayBack1.SetActive (false);
		CenterGrayBack2.SetActive (false);
		// SpawnBox stays disabled until ShowTutorialStep5 or Step5Click enables it again.
		SpawnBox.Instance.enabled = false;
		for(int i=0;i<_others.Length;i++)
		{
			_others [i].SetActive (false);
		}
		MoveInScreen ();
	}
	public void ShowTutorialStep2()
	{
		Step = 2;
		// Clears the flag WaitShow set before requesting this step; ShowTutorialStep5 does not
		// clear it.
		PlayerPrefsManager.IsRunTutorial = false;
		TextInfo.text = Singleton<LocaliztionManager>.Instance.LocaliztionText (1200019);
		ImageBackStackRectTransform.anchoredPosition = Vector2.right * 10000;
		ImageTutorialBackRectTransform.anchoredPosition = Vector2.zero;
		ImageTutorialBack.sprite = Proportion < 2 ? SpriteTutorialBack [0] : SpriteTutorialBackX [0];
		ButtonNextRectTransform.anchoredPosition = Vector2.right * 10000;
		// On tall screens the X backgrounds are used, so the click target sits 225 units lower
		// (125 to -100) and the hand 250 lower (0 to -250).
		ImageClickStep2RectTransform.anchoredPosition = Proportion < 2 ? Vector2.right * 0 + Vector2.up * 125 : Vector2.right * 0 + Vector2.up * -100;
		ImageClickStep3RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep5RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageHandRectTransform.anchoredPosition = Proportion < 2 ? Vector2.right * 100 + Vector2.up * 0 : Vector2.right * 100 + Vector2.up * -250;
		MoveInScreen ();
		ImageHandAnimator.Play ("Beat");
	}
	public void ShowTutorialStep3()
	{
		Step = 3;
		PlayerPrefsManager.IsRunTutorial = false;
		TextInfo.text = Singleton<LocaliztionManager>.Instance.LocaliztionText (1200020);
		ImageBackStackRectTransform.anchoredPosition = Vector2.right * 10000;
		ImageTutorialBackRectTransform.anchoredPosition = Vector2.zero;
		ImageTutorialBack.sprite = Proportion < 2 ? SpriteTutorialBack [1] : SpriteTutorialBackX [1];
		ButtonNextRectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep2RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep3RectTransform.anchoredPosition = Proportion < 2 ? Vector2.right * 340 + Vector2.up * 125 : Vector2.right * 340 + Vector2.up * -100;
		ImageClickStep5RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageHandRectTransform.anchoredPosition = Proportion < 2 ? Vector2.right * 445 + Vector2.up * 0 : Vector2.right * 445 + Vector2.up * -250;
		MoveInScreen ();
		ImageHandAnimator.Play ("Beat");
	}
	public void ShowTutorialStep4()
	{
		Step = 4;
		PlayerPrefsManager.IsRunTutorial = false;
		TextInfo.text = Singleton<LocaliztionManager>.Instance.LocaliztionText (1200021);
		ImageBackStackRectTransform.anchoredPosition = Vector2.right * 10000;
		ImageTutorialBackRectTransform.anchoredPosition = Vector2.zero;
		ImageTutorialBack.sprite = Proportion < 2 ? SpriteTutorialBack [2] : SpriteTutorialBackX [2];
		ButtonNextRectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep2RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep3RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep5RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageHandRectTransform.anchoredPosition = Proportion < 2 ? Vector2.right * 100 + Vector2.up * 0 : Vector2.right * 100 + Vector2.up * -250;
		MoveInScreen ();
		// Step 4 has no click target of its own; nothing in this class moves it out except
		// CloseTutorialStep4.
		ImageHandAnimator.Play ("Move");
		// Runs after MoveInScreen, so IsShow ends false whatever MoveInScreen sets it to.
		IsShow = false;
	}
	public void ShowTutorialStep5()
	{
		Step = 5;
		TextInfo.text = Singleton<LocaliztionManager>.Instance.LocaliztionText (1200022);
		ImageBackStackRectTransform.anchoredPosition = Vector2.right * 10000;
		// Only Proportion from 1.8 up to under 2 moves the background 80 units down, e.g. 1.85
		// gives (0,-80) while 1.78 or 2.17 gives (0,80).
		ImageTutorialBackRectTransform.anchoredPosition = Proportion >= 1.8f && Proportion < 2 ? Vector2.down * 80 : Vector2.up * 80;
		ImageTutorialBack.sprite = Proportion < 2 ? SpriteTutorialBack [3] : SpriteTutorialBackX [3];
		ButtonNextRectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep2RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep3RectTransform.anchoredPosition = Vector2.right * 10000;
		ImageClickStep5RectTransform.anchoredPosition = Proportion < 2 ? Vector2.right * 0 + Vector2.up * -670 : Vector2.right * 0 + Vector2.up * -940;
		// On tall screens the background is placed in world space 10.1 units above the real click
		// box, overriding the anchored position set above.
		if (Proportion >= 2) {
			ImageTutorialBackRectTransform.position = new Vector2 (0, RectTransformRealCLickBox.position.y+10.1f);
		}
		// The hand copies the world position of the real hand marker rather than a fixed offset.
		ImageHandRectTransform.position = RectTransformRealHand.position;
		Debug.Log(RectTransformRealCLickBox.position);
		ButtonSpawnBox.SetActive (true);
		ImageHandAnimator.Play ("Beat");
		SpawnBox.Instance.enabled = true;
		MoveInScreen ();
	}
	public void CloseTutorialStep4()
	{
		MoveOutScreen ();
	}
	private void Step1Click(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals (ButtonNext)) {
			SingletonMono<MusicManager>.Instance.PlaySound (SoundName.Buttons);
			// Box1 goes to CatStandList entry 4, using that entry's BoxSit and CatSit.
			Box1 = Instantiate (BoxPrefab).GetComponent<Box> ();
			//第一步的箱子和買來的箱子不一樣。
			Box1.SetBoxData (0,1, SingletonMono<CatObjectGroup>.Instance.CatStandList[4].BoxSit, SingletonMono<CatObjectGroup>.Instance.CatStandList[4].CatSit);
			MoveOutScreen ();
			// The coroutine runs on this component, so disabling or destroying it during the
			// half-second wait stops step 2 from being requested.
			StartCoroutine (WaitShow (2));
		}
	}
	private void Step2Click(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals (ImageClickStep2)) {
			SingletonMono<MusicManager>.Instance.PlaySound (SoundName.OpenBox);
			Box1.TutorialCommonDo ();
			Box2 = Instantiate (BoxPrefab).GetComponent<Box> ();
			//開箱生產出5號地點的箱子及貓咪。
			Box2.SetBoxData (0,1, SingletonMono<CatObjectGroup>.Instance.CatStandList[5].BoxSit, SingletonMono<CatObjectGroup>.Instance.CatStandList[5].CatSit);
			MoveOutScreen ();
			StartCoroutine (WaitShow (3));
		}
	}
	private void Step3Click(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals (ImageClickStep3)) {
			SingletonMono<MusicManager>.Instance.PlaySound (SoundName.OpenBox);
			Box2.TutorialCommonDo ();
			MoveOutScreen ();
			StartCoroutine (WaitShow (4));
		}
	}
	private void Step5Click(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals (ImageClickStep5)) {
			SingletonMono<MusicManager>.Instance.PlaySound (SoundName.TapBox);
			SpawnBox.Instance.SpawnTimer--;
			// This is the only place here that sets the finished flag, so leaving before this tap
			// leaves it unchanged.
			PlayerPrefsManager.IsFinishTutorial = true;
			//教學執行完將Group內的貓咪全部設定可生產。
			SingletonMono<CatObjectGroup>.Instance.SaveGroupState ();
			MoveOutScreen ();
			// Reverses everything ShowTutorialStep1 hid, and also enables SpawnBox again.
			BottomLeftGroup.SetActive (true);
			BottomRightGroup.SetActive (true);
			TopCenterGroup.SetActive (true);
			ButtonUpgrade.SetActive (true);
			ButtonSpawnBox.SetActive (true);
			CenterGrayBack1.SetActive (true);
			CenterGrayBack2.SetActive (true);
			SpawnBox.Instance.enabled = true;
			for(int i=0;i<_others.Length;i++)
			{
				_others [i].SetActive (true);
			}
		}
	}
	IEnumerator WaitShow(int step)
	{
		// Set before the wait, so the flag is true during the gap between steps until
		// ShowTutorialStep2 to 4 clears it.
		PlayerPrefsManager.IsRunTutorial = true;
		yield return new WaitForSeconds (0.5f);
		// Only the step number is passed; which ShowTutorialStep method runs is decided by
		// PopupManager.
		SingletonMono<PopupManager>.Instance.ShowPopupTutorial (step);
	}
}
