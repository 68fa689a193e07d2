/*
 * Schedules two local notifications whenever the app is paused or quits, and cancels both when it
 * starts or regains focus, so reminders are pending only while the game is away. Their text comes
 * from localized strings loaded in Start.
 */
using System;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    #region 參數
    /// <summary>
    /// Fixed IDs let CancelPush remove the notifications scheduled by PushFreeGift and PushNotPlay.
    /// </summary>
    const int FreeGift_ID = 11;

    const int NotPlay_ID = 12;

    string PushFreeGiftContent;

    string PushNotPlayContent;
    #endregion

    void Awake()
    {
        
    }

    void Start()
    {
        PushFreeGiftContent = Singleton<LocaliztionManager>.Instance.LocaliztionText(1200014);
        PushNotPlayContent = Singleton<LocaliztionManager>.Instance.LocaliztionText(1200015);

        // Clears reminders left over from the previous session as soon as the game opens.
        CancelPush();
    }

    void CancelPush()
    {
        LocalNotification.CancelNotification(FreeGift_ID);
        LocalNotification.CancelNotification(NotPlay_ID);
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PushFreeGift();
            PushNotPlay();
        }
    }

    void OnApplicationQuit()
    {
        PushFreeGift();
        PushNotPlay();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            CancelPush();
        }
    }

    /// <summary>
    /// 推播免費禮物
    /// </summary>
    void PushFreeGift()
    {
        // Only schedules while a gift countdown remains; the stored value is in seconds, so 7200
        // gives hour 2.
        if (PlayerPrefsManager.VideoGiftTime <= 0)
            return;

        int hour = PlayerPrefsManager.VideoGiftTime / 3600;
        int minute = PlayerPrefsManager.VideoGiftTime - (hour * 60 * 60) / 60;
        int second = PlayerPrefsManager.VideoGiftTime - (hour * 60 * 60) - (minute * 60);

        LocalNotification.SendNotification(FreeGift_ID, new TimeSpan(hour, minute, second),
          "Cat Condo", PushFreeGiftContent, Color.clear, true, true, true, "app_icon");
    }

    /// <summary>
    /// 推播十小時後未遊玩
    /// </summary>
    void PushNotPlay()
    {
        // Fires ten hours after the app is left.
        LocalNotification.SendNotification(NotPlay_ID, new TimeSpan(10, 0, 0),
         "Cat Condo", PushNotPlayContent, Color.clear, true, true, true, "app_icon");
    }
}
