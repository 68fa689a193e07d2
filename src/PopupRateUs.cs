using System;
using UnityEngine;

public class PopupRateUs : Popup
{
    [SerializeField] private GameObject ButtonSure;
    [SerializeField] private GameObject ButtonLater;

    void Start()
    {
        AddClickEvent(ButtonSure, OnClickEvent);
        AddClickEvent(ButtonLater, OnClickEvent);
    }

    public void ShowRateUs()
    {
        MoveInScreen();
    }

    void OnClickEvent(GameObject gameObjectClick)
    {
        if (gameObjectClick.Equals(ButtonSure))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            PlayerPrefsManager.IsRateUs = true;
            var appId = "YOUR_APP_ID";
            #if UNITY_ANDROID
            Application.OpenURL("market://details?id=" + appId);
            #endif
            MoveOutScreen();
        }
        else if (gameObjectClick.Equals(ButtonLater))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
        }
    }
}
