/*
 * Shows the offline-earnings popup. It fills in the money and hearts earned while away, a
 * localized line with the time away and a title image chosen by the current language, then slides
 * in. The hearts are claimed from the apartment manager as soon as the popup is shown. This class
 * adds money only in the video-ad success callback. That callback grants one more Earn of money
 * and one more _heartEarn of hearts, then opens the double tips popup with twice each amount. The
 * close and single buttons just slide the popup out, and every exit cancels the ad-ready polling.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 离线收益弹窗继承自Popup </summary>
public class PopupBackEarn : Popup
{
    /// <summary> 双倍观看 的 按钮 </summary>
    [SerializeField] private GameObject ButtonWatch;

    /// <summary> 得到金额数 </summary>
    [SerializeField] private Text TextGet;

    /// <summary> 双倍按钮 上 的 文字物体 </summary>
    [SerializeField] private Text DoubleText;

    /// <summary> 关闭 弹窗</summary>
    [SerializeField] private GameObject ButtonClose;

    /// <summary> 标题 的 图片-------------- </summary>
    [SerializeField] private Sprite[] SpriteTitle = new Sprite[7];

    /// <summary> 标题的图片 </summary>
    [SerializeField] private Image ImageTitle;

    /// <summary> 离线心数获得 文字 </summary>
    [SerializeField] private Text _txtHeart;

    /// <summary> 右下角单次 按钮 </summary>
    [SerializeField] private GameObject _btnSingle;

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
    /// <summary> 获得总的离线金额数---------- </summary>
    private float Earn;
    /// <summary>
    /// Hearts returned by ReceiveOfflineHeartEarn in ShowBackEarn. The ad callback reuses this
    /// value to grant an equal second amount and to show the doubled total.
    /// </summary>
    int _heartEarn;
    static Dictionary<string, int> ip;

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
    void Start()
    {
        // All three buttons route to the one OnClickEvent, which tells them apart by comparing the
        // clicked object.
        AddClickEvent(ButtonWatch, OnClickEvent);
        AddClickEvent(ButtonClose, OnClickEvent);
        AddClickEvent(_btnSingle, OnClickEvent);
    }

    //---------------------------------------------------
    //---------------------------------------------------
    /// <summary>
    /// 显示 离线收益页面
    /// </summary>
    /// <param name="earn">离线 收益</param>
    /// <param name="seconds">离线时间</param>
    public void ShowBackEarn(float earn, Int32 seconds)
    {
        //--------------------------------------------
        Earn = earn;

        TextGet.text = SystemTools.ToUnitString(earn);

        // The heart amount comes from the apartment manager for the given seconds away. It is
        // stored so the ad callback can add the same count again.
        _heartEarn = Singleton<HApartmentManager>.Instance.ReceiveOfflineHeartEarn(seconds);
        _txtHeart.text = SystemTools.ToUnitString(_heartEarn);

        // Fills the offline_reward_tip template with the time away, formatted by
        // TimeStringChinese.
        DoubleText.text = HLocalizationManager.Localize("offline_reward_tip", new object[] { SystemTools.TimeStringChinese(seconds) });

        //设置标题图片-------------------------------
        switch (PlayerPrefsManager.NowLanguage)
        {
            // Each language code picks a fixed slot of SpriteTitle. Any code not listed falls to
            // the default branch, which uses slot 0 like EN.
            case "EN":
                ImageTitle.sprite = SpriteTitle[0];
                break;
            case "ES":
                ImageTitle.sprite = SpriteTitle[1];
                break;
            case "ZH_TW":
                ImageTitle.sprite = SpriteTitle[2];
                break;
            case "ZH_CH":
                ImageTitle.sprite = SpriteTitle[3];
                break;
            case "JA":
                ImageTitle.sprite = SpriteTitle[4];
                break;
            case "DE":
                ImageTitle.sprite = SpriteTitle[5];
                break;
            case "FR":
                ImageTitle.sprite = SpriteTitle[6];
                break;
            case "IT":
                ImageTitle.sprite = SpriteTitle[7];
                break;
            default:
                ImageTitle.sprite = SpriteTitle[0];
                break;
        }
        //--------------------------------
        InvokeRepeating("DetectAdReady", 0.5f, 1f);

        //--------------------------------
        MoveInScreen();
    }

    /// <summary>
    /// Polled every second, starting 0.5 s after ShowBackEarn. Because active is set to true, the
    /// first call shows the double text and the watch button and cancels the repetition.
    /// </summary>
    void DetectAdReady()
    {
        var active = true;
        DoubleText.gameObject.SetActive(active);
        ButtonWatch.SetActive(active);

        if (active)
        {
            CancelInvoke("DetectAdReady");
        }
    }

    ///---------------------------------------------------
    ///---------------------------------------------------
    private void OnClickEvent(GameObject gameObjectClick)
    {
        //点击双倍观看广告按钮
        if (gameObjectClick.Equals(ButtonWatch))
        {
            //按键声音音效
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            // With no network the SDK alert is shown and no ad is requested.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                PrironorSDKController.GetInstance().ShowAlert();
            else
            {
                // On success one extra Earn and one extra _heartEarn are granted, and the tips
                // popup reports twice each value: an Earn of 500 shows 1000. The second callback
                // only stops polling and closes the popup.
                PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.DoubleCoinOffline, () =>
                {
                    SingletonMono<GameInfo>.Instance.Money += Earn;
                    Singleton<HApartmentManager>.Instance.IncreaseHeart(_heartEarn);
                    SingletonMono<PopupManager>.Instance.ShowPopupBackEarnDoubleTips(Earn * 2, _heartEarn * 2);

                    CancelInvoke("DetectAdReady");
                    MoveOutScreen();
                }, () =>
                {
                    CancelInvoke("DetectAdReady");
                    MoveOutScreen();
                });
            }
        }
        //点击关闭弹窗
        else if (gameObjectClick.Equals(ButtonClose))
        {
            //按键声音音效
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            // Cancelling stops any DetectAdReady call still pending once the popup slides out.
            CancelInvoke("DetectAdReady");
            MoveOutScreen();
        }
        // 单次
        else if (gameObjectClick.Equals(_btnSingle))
        {
            //按键声音音效
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            CancelInvoke("DetectAdReady");

            MoveOutScreen();
        }
    }
}
