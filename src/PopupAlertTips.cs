/*
 * Shows a message with a close button. An optional callback stored by ShowTips runs once on close
 * and is then cleared, so a later close won't run it again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupAlertTips : Popup
{
	[SerializeField]
	private GameObject _btnClose;

	[SerializeField]
	private Text _txtContent;

	private Action _callback;

	private void Start()
	{
		EventTriggerListener.Get(_btnClose).onClick += _OnClickBtnClose;
	}

	private void _OnClickBtnClose(GameObject go)
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		if (_callback != null)
		{
			_callback();
			_callback = null;
		}
		MoveOutScreen();
	}

	public void ShowTips(string content, Action callback)
	{
		MoveInScreen();
		_txtContent.text = content;
		// A new ShowTips replaces any pending callback without running it.
		_callback = callback;
	}
}
