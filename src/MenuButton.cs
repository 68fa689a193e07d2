/*
 * Keeps the main menu's daily task, sign-in, video and share buttons in step with game progress.
 * Start draws once and subscribes. User data, sign-in, task and ad-share updates all route into
 * _UpdateContent, which sets button visibility and reward marks and then starts a coroutine that
 * may run a one-time tutorial. Clicks play the button sound and open the matching popup, except
 * normal share, which opens the share canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
	[SerializeField]
	private Button _btnDailyTask;
	[SerializeField]
	private Image _imgDailyTaskTip;
	[SerializeField]
	private Button _btnDailySign;
	[SerializeField]
	private Image _imgDailySignTip;
	[SerializeField]
	private Button _btnDailyVideo;
    [SerializeField]
    private Button _btnDailyShare;
    [SerializeField]
    private Button _btnNormalShare;

    void Start()
    {
        _UpdateContent();
        PlayerPrefsManager.onUserDataUpdated += PlayerPrefsManager_onUserDataUpdated;
        Singleton<HDailySignManager>.Instance.onStateUpdated += Instance_onStateUpdated;
		Singleton<HDailyTaskManager>.Instance.onStateUpdated += Instance_onStateUpdated;
		Singleton<HAdShareStateManager>.Instance.onAdShareStateUpdated += Instance_onAdShareStateUpdated;
		_btnDailyTask.onClick.AddListener(_OnClickBtnDailyTask);
		_btnDailySign.onClick.AddListener(_OnClickBtnDailySign);
		_btnDailyVideo.onClick.AddListener(_OnClickBtnDailyVideo);
		_btnDailyShare.onClick.AddListener(_OnClickBtnDailyShare);
        _btnNormalShare.onClick.AddListener(_OnClickBtnNormalShare);
    }

    private void OnDestroy()
    {
        PlayerPrefsManager.onUserDataUpdated -= PlayerPrefsManager_onUserDataUpdated;
        Singleton<HDailySignManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
        Singleton<HDailyTaskManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
        Singleton<HAdShareStateManager>.Instance.onAdShareStateUpdated -= Instance_onAdShareStateUpdated;
    }

    private void Instance_onAdShareStateUpdated()
    {
        _UpdateContent();
    }

    private void Instance_onStateUpdated()
    {
        _UpdateContent();
    }

    private void PlayerPrefsManager_onUserDataUpdated()
    {
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        // The task and sign-in buttons appear only from max level 8 on.
        _btnDailyTask.gameObject.SetActive(PlayerPrefsManager.MaxLevel >= 8);
        _btnDailySign.gameObject.SetActive(PlayerPrefsManager.MaxLevel >= 8);
		_btnDailyVideo.gameObject.SetActive(Singleton<HAdShareStateManager>.Instance.IsDailyVideoEnable());

        // Daily share takes priority over the normal share button. When neither the daily share
        // nor the share switch is on, both are hidden, so at most one share button shows.
        if (Singleton<HAdShareStateManager>.Instance.IsDailyShareEnable())
        {
            _btnDailyShare.gameObject.SetActive(true);
            _btnNormalShare.gameObject.SetActive(false);
        }
        else if(Singleton<HSwitchManager>.Instance.isShareEnable)
        {
            _btnDailyShare.gameObject.SetActive(false);
            _btnNormalShare.gameObject.SetActive(true);
        }
        else
        {
            _btnDailyShare.gameObject.SetActive(false);
            _btnNormalShare.gameObject.SetActive(false);
        }

        // Each mark shows while a reward can be received.
        _imgDailyTaskTip.enabled = Singleton<HDailyTaskManager>.Instance.IsReceiveEnable();
        _imgDailySignTip.enabled = Singleton<HDailySignManager>.Instance.IsReceiveEnable();

        StartCoroutine(_CheckShowTutorial());
    }

    private IEnumerator _CheckShowTutorial()
    {
        // Waits one frame, then waits until no other page is shown, so the tutorial does not
        // appear under an open popup.
        yield return null;
        while (SingletonMono<PopupManager>.Instance.HasOtherPageShow())
        {
            yield return null;
        }
        // Each tutorial is tied to one exact level: the sign-in hand at 8 and the daily video
        // popup at 9. Each is marked complete as soon as it is shown, so it appears once, and only
        // one runs per check.
        if (!Singleton<HSpecialTutorialManager>.Instance.IsComplete(HSpecialTutorialType.DailySign) && PlayerPrefsManager.MaxLevel == 8)
        {
            PopupSpecialTutorial.Instance.ShowHand(_btnDailySign.gameObject, new Vector3(40, -80));
            Singleton<HSpecialTutorialManager>.Instance.Complete(HSpecialTutorialType.DailySign);
        }
        else if(!Singleton<HSpecialTutorialManager>.Instance.IsComplete(HSpecialTutorialType.DailyVideo) && PlayerPrefsManager.MaxLevel == 9)
        {
            SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDailyVideo");
            Singleton<HSpecialTutorialManager>.Instance.Complete(HSpecialTutorialType.DailyVideo);
        }
    }

	private void _OnClickBtnDailyTask()
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDailyTask");
	}

	private void _OnClickBtnDailySign()
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDailySign");
	}

	private void _OnClickBtnDailyVideo()
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDailyVideo");
	}

	private void _OnClickBtnDailyShare()
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDailyShare");
	}

    private void _OnClickBtnNormalShare()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

        HCanvasShare.Show(HCanvasShare.Type.Common, 0,"30", null, null);
    }
}
