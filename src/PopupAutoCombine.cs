/*
 * Popup for timed auto-merging. The do-it button works only while no auto-combine time remains. It
 * plays a video ad, and when that finishes it starts auto-combining through GameSystem, shows a
 * tip and hides. The remaining-time text, the slider and the button's look are pushed in from
 * outside through the public setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAutoCombine : Popup
{
	[SerializeField]
	private GameObject ButtonDoIt;

	[SerializeField]
	private GameObject ButtonClose;

	[SerializeField]
	private Image ImageButtonDoIt;

	[SerializeField]
	private Sprite[] SpriteButtonDoIt;

	[SerializeField]
	private Button ButtonDoItScript;

	[SerializeField]
	private Text TextRemainTime;

	[SerializeField]
	private Slider SliderTime;

	[SerializeField]
	private RectTransform RectTransformLight;

	private void Start()
	{
		AddClickEvent(ButtonDoIt, OnClickEvent);
		AddClickEvent(ButtonClose, OnClickEvent);
	}

	public void Show()
	{
		MoveInScreen();
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		// While time remains, a do-it click fails here and also fails the close check below, so it
		// does nothing.
		if (gameObjectClick.Equals(ButtonDoIt) && PlayerPrefsManager.AutoCombineTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.AutoCombine, delegate
			{
				SingletonMono<GameSystem>.Instance.StartAutoCombine();
				SingletonMono<PopupManager>.Instance.ShowPopupAlertTips(HLocalizationManager.Localize("cat_autocombine_start_tip"), null);
				MoveOutScreen();
			});
		}
		else if (gameObjectClick.Equals(ButtonClose))
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
		}
	}

	public void SetTextRemainTime(string timeString)
	{
		TextRemainTime.text = timeString;
	}

	public void SetSliderTime(float timeValue)
	{
		SliderTime.value = timeValue;
	}

	/// <summary>
	/// Positive time moves the light to y 275, uses sprite 1 and disables the Button component.
	/// Otherwise the light goes 10000 units to the right, sprite 0 is used and the button is
	/// enabled again.
	/// </summary>
	public void CheckButtonState(float time)
	{
		if (time > 0f)
		{
			RectTransformLight.anchoredPosition = Vector2.up * 275f;
			ImageButtonDoIt.sprite = SpriteButtonDoIt[1];
			ButtonDoItScript.enabled = false;
		}
		else
		{
			RectTransformLight.anchoredPosition = Vector2.right * 10000f;
			ImageButtonDoIt.sprite = SpriteButtonDoIt[0];
			ButtonDoItScript.enabled = true;
		}
	}
}
