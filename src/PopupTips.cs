/*
 * A closable tip popup: ShowTips slides it in and stores an optional callback, and a click on the
 * close button plays a sound, runs that callback if one was given, then slides the popup out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class PopupTips : Popup
{
	//注视点击事件的按钮关闭
	[SerializeField]private GameObject ButtonClose;
	public delegate void AfterDo ();
	private AfterDo CloseAfterDo;
	//-------------------------------------Unity main function-----------------------------
	void Start()
	{
		AddClickEvent(ButtonClose,OnClickEvent);
	}
	//-------------------------------------Public function----------------------------
	public void ShowTips(AfterDo afterDo = null)
	{
		MoveInScreen ();
		// Each call replaces the stored callback, so only the latest one runs on close.
		CloseAfterDo = afterDo;
	}
	//-------------------------------------Private function------------------------
	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals (ButtonClose)) {
			SingletonMono<MusicManager>.Instance.PlaySound (SoundName.Buttons);
			if(CloseAfterDo!=null)
			{
				CloseAfterDo ();
			}
			MoveOutScreen ();
		} 
	}
}
