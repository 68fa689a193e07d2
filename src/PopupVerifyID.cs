/*
 * The ID-verification page that PopupOption's verify button opens by name. No verification
 * service stands behind it here, so it only shows and closes; PlayerPrefs "verify_id", which hides
 * the verify button, stays unwritten.
 */
using UnityEngine;

public class PopupVerifyID : HPopup
{
	[SerializeField]
	private GameObject ButtonClose;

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
}
