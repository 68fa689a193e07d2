/*
 * A settings popup with background-music and sound toggles, a restore-purchases button, a close
 * button and a verify-ID button. The toggle icons are set from the stored mute flags in Start and
 * read again after each toggle, with sprite index 1 meaning muted. The toggles react on pointer
 * down, while the other buttons react on click. Opening the popup and each toggle also increment
 * TestMode.cheatActionCounters slots 0, 1 and 2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupOption : Popup
{
    [SerializeField] private GameObject ButtonBGM;
    [SerializeField] private GameObject ButtonSound;

    [SerializeField] private Sprite[] SpriteBGM = new Sprite[2];
    [SerializeField] private Sprite[] SpriteSound = new Sprite[2];

    [SerializeField] private Image ImageBGM;
    [SerializeField] private Image ImageSound;

    [SerializeField] private GameObject ButtonRestorePurchase;
    [SerializeField] private GameObject ButtonX;
    [SerializeField] private PurchaserManager PurchaserManagerScript;
    [SerializeField] GameObject _btnVerifyID;


    void Start()
    {

        // Index 1 is the muted icon and index 0 the unmuted one.
        ImageBGM.sprite = PlayerPrefsManager.IsMuteBGM ? SpriteBGM[1] : SpriteBGM[0];

        ImageSound.sprite = PlayerPrefsManager.IsMuteSound ? SpriteSound[1] : SpriteSound[0];


        AddDownEvent(ButtonBGM, OnDownEvent);
        AddDownEvent(ButtonSound, OnDownEvent);


        AddClickEvent(ButtonRestorePurchase, OnClickEvent);
        AddClickEvent(ButtonX, OnClickEvent);
    }

    public void ShowSetting()
    {
        MoveInScreen();

        // Counts each opening of settings in slot 0.
        TestMode.cheatActionCounters[0] ++;

        // The verify-ID button stays visible until verify_id is stored as non-zero. A missing key
        // reads as 0, so the button shows by default.
        _btnVerifyID.SetActive(PlayerPrefs.GetInt("verify_id", 0) == 0);

    }



    void OnDownEvent(GameObject gameObjectDown)
    {
        if (gameObjectDown.Equals(ButtonBGM))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            // Flips the stored state, and the next line reads the flag again for the icon rather
            // than assuming the flip.
            SingletonMono<MusicManager>.Instance.SetBGMMute(!PlayerPrefsManager.IsMuteBGM, true);
            ImageBGM.sprite = PlayerPrefsManager.IsMuteBGM ? SpriteBGM[1] : SpriteBGM[0];


            TestMode.cheatActionCounters[1] ++;
        }
        else if (gameObjectDown.Equals(ButtonSound))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            SingletonMono<MusicManager>.Instance.SetSoundMute(!PlayerPrefsManager.IsMuteSound, true);
            ImageSound.sprite = PlayerPrefsManager.IsMuteSound ? SpriteSound[1] : SpriteSound[0];


            TestMode.cheatActionCounters[2] ++;
        }
    }

    void OnClickEvent(GameObject gameObjectClick)
    {
        if (gameObjectClick.Equals(ButtonRestorePurchase))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            PurchaserManagerScript.Prironor_RestorePurchase();
        }
        else if (gameObjectClick.Equals(ButtonX))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
        }
    }

    /// <summary>
    /// Opens the HPopup named PopupVerifyID through PopupManager, which does nothing if no popup is
    /// registered under that name, and then closes settings.
    /// </summary>
    public void OnClickBtnVerifyID()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        SingletonMono<PopupManager>.Instance.ShowHPopup("PopupVerifyID");
        MoveOutScreen();
    }
}
