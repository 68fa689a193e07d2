/*
 * The ID-verification page that PopupOption's verify button opens by name: a name and an ID
 * number. OK with both filled records PlayerPrefs "verify_id", which hides the verify button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupVerifyID : HPopup
{
	[SerializeField]
	private GameObject ButtonClose;

	[SerializeField]
	private InputField _inputName;

	[SerializeField]
	private InputField _inputID;

	private void Start()
	{
		AddClickEvent(ButtonClose, OnClickEvent);
	}

	public override void Show(object data)
	{
		MoveInScreen();
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals(ButtonClose))
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
		}
	}

	/// <summary>
	/// An empty field keeps the page open with a tip.
	/// </summary>
	public void OnClickBtnOK()
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		if (string.IsNullOrEmpty(_inputName.text) || string.IsNullOrEmpty(_inputID.text))
		{
			PopupFloatingTips.ShowTips(HLocalizationManager.Localize("verify_id_empty"));
			return;
		}
		PlayerPrefs.SetInt("verify_id", 1);
		MoveOutScreen();
	}
}
