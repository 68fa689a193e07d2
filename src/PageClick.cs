/*
 * Drives the main screen's buttons. Start wires clicks, records layout positions, applies initial
 * states and subscribes to user-data, background-state and switch events until OnDestroy
 * unsubscribes. _UpdateContent shows or greys buttons by the player's highest level, then queues a
 * coroutine that, once no popup page is open, may start a guided tutorial step with a pointing
 * hand. Public methods let other code change the shop, double-money and exclamation-mark visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageClick : SingletonMono<PageClick>
{
    [SerializeField]
    private GameObject ButtonShop = null;
    [SerializeField]
    private Button ButtonShopScript = null;
    [SerializeField]
    private Sprite[] SpriteButtonShop = new Sprite[2];
    [SerializeField]
    private Image ImageButtonShop = null;
    [SerializeField]
    private Image ImageButtonDoubleMoney = null;
    [SerializeField]
    private Button ButtonDoubleMoneyScript = null;
    [SerializeField]
    private GameObject ButtonAchievement = null;
    [SerializeField]
    private GameObject ButtonBBS = null;
    [SerializeField]
    private GameObject ButtonOptions = null;
    [SerializeField]
    private GameObject ButtonUpgrade = null;
    [SerializeField]
    private GameObject ButtonDoubleMoney = null;
    [SerializeField]
    private Sprite[] SpriteButtonDoubleMoney = new Sprite[4];

    [SerializeField]
    private GameObject ButtonAlbum = null;
    [SerializeField]
    private GameObject ButtonShare = null;

    [SerializeField]
    private RectTransform ImageExclamationShop = null;
    [SerializeField]
    private RectTransform ImageExclamationAchievement = null;
    [SerializeField]
    private RectTransform TopCenterGroupRectTransform = null;
    [SerializeField]
    private RectTransform ImageLogoRectTransform = null;
    [SerializeField]
    private GameObject ButtonLuckyDraw = null;
    [SerializeField]
    private GameObject _imgReplaceBGRedPoint = null;
    [SerializeField]
    private GameObject _btnReplaceBG = null;
    [SerializeField]
    private GameObject _btnCombine = null;
    [SerializeField]
    private Image _btnApartment = null;
    [SerializeField]
    private GameObject _conApartmentUnlockTip = null;
    [SerializeField]
    private Material _matGrey = null;

    private Vector3 albumOriginalPos;
    private Vector3 doubleMoneyOriginalPos;


    void Start()
    {

        EventTriggerListener.Get(ButtonShop).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonAchievement).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonBBS).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonOptions).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonUpgrade).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonDoubleMoney).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonAlbum).onClick += OnClickEvent;
        EventTriggerListener.Get(ButtonLuckyDraw).onClick += OnClickEvent;
        EventTriggerListener.Get(_btnReplaceBG).onClick += _OnClickBtnReplaceBG;
        EventTriggerListener.Get(_btnCombine).onClick += _OnClickBtnCombine;

        // Positions are captured before ChangeDoubleEarnButtonState, which moves the album button
        // to albumOriginalPos and would otherwise read a zero vector.
        albumOriginalPos = ButtonAlbum.transform.localPosition;
        doubleMoneyOriginalPos = ButtonDoubleMoney.transform.localPosition;
        ChangeDoubleEarnButtonState();
        ChangeBBSButtonState();
        // The shop unlocks at highest level 6; below that the button is disabled and shows its
        // locked sprite.
        ChangeShopState((PlayerPrefsManager.MaxLevel >= 6));

        _UpdateContent();

        // Each subscription here is undone in OnDestroy, so the handlers are not called after this
        // component is gone.
        PlayerPrefsManager.onUserDataUpdated += PlayerPrefsManager_onUserDataUpdated;
        Singleton<HBGManager>.Instance.onStateUpdated += Instance_onStateUpdated;

        Singleton<HSwitchManager>.Instance.onSwitchUpdated += Instance_onSwitchUpdated;
    }

    private void OnDestroy()
    {
        PlayerPrefsManager.onUserDataUpdated -= PlayerPrefsManager_onUserDataUpdated;
        Singleton<HBGManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
        Singleton<HSwitchManager>.Instance.onSwitchUpdated -= Instance_onSwitchUpdated;
    }

    private void Instance_onSwitchUpdated()
    {
        ChangeBBSButtonState();
    }

    private void Instance_onStateUpdated()
    {
        _UpdateContent();
    }

    private void PlayerPrefsManager_onUserDataUpdated()
    {
        _UpdateContent();
    }

    private void _OnClickBtnCombine(GameObject go)
    {
        MusicManager.Instance.PlaySound(SoundName.Buttons);
        PopupManager.Instance.ShowPopupAutoCombine();
    }

    private void _OnClickBtnReplaceBG(GameObject go)
    {
        MusicManager.Instance.PlaySound(SoundName.Buttons);
        PopupManager.Instance.ShowPopupBackgroundBox();
    }

    private void _OnClickBtnSummer(GameObject go)
    {
        MusicManager.Instance.PlaySound(SoundName.Buttons);
        PopupManager.Instance.ShowPopupBackgroundBox();
    }

    private void _UpdateContent()
    {
        // The lucky-draw button appears only at highest level 7 or more.
        if (PlayerPrefsManager.MaxLevel >= 7)
        {
            ButtonLuckyDraw.SetActive(true);
        }
        else
        {
            ButtonLuckyDraw.SetActive(false);
        }

        if (PlayerPrefsManager.MaxLevel >= 5)
        {
            // The red dot marks unseen backgrounds: with 4 background types and lookedMaxIndex 2
            // it shows (2 < 3); once lookedMaxIndex reaches 3 it hides.
            _imgReplaceBGRedPoint.SetActive(Singleton<HBGManager>.Instance.state.lookedMaxIndex < Singleton<HBGManager>.Instance.types.Length - 1);
            _btnReplaceBG.SetActive(true);

            // Clearing the material restores default rendering, and with raycastTarget on the
            // apartment button receives clicks again.
            _btnApartment.material = null;
            _btnApartment.raycastTarget = true;

            _conApartmentUnlockTip.SetActive(false);
        }
        else
        {
            _btnReplaceBG.SetActive(false);

            // Below level 5 the apartment button is drawn with the grey material and ignores
            // raycasts, and the unlock tip is shown.
            _btnApartment.material = _matGrey;
            _btnApartment.raycastTarget = false;

            _conApartmentUnlockTip.SetActive(true);
        }

        CheckShowTutorial();
    }

    public void CheckShowTutorial()
    {
        StartCoroutine(_CheckShowTutorial());
    }

    private IEnumerator _CheckShowTutorial()
    {
        // Waits one frame, then until HasOtherPageShow is false, so a tutorial hand is only placed
        // while no other page is showing.
        yield return null;

        while (PopupManager.Instance.HasOtherPageShow())
        {
            yield return null;
        }

        // Branches are tried in order. The apartment step needs no running tutorial, the apartment
        // tutorial not yet complete, and highest level exactly 5, so at level 6 it is skipped even
        // if never completed.
        if (!Singleton<HSpecialTutorialManager>.Instance.IsRunning() && !Singleton<HSpecialTutorialManager>.Instance.IsComplete(HSpecialTutorialType.Apartment) && PlayerPrefsManager.MaxLevel == 5)
        {
            Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.Apartment);
            PopupSpecialTutorial.Instance.ShowHand(_btnApartment.gameObject, new Vector3(100, -35), "tutorial_apartment_unlock", false);
        }
        else if (!Singleton<HSpecialTutorialManager>.Instance.IsRunning() && PlayerPrefsManager.MaxLevel == 7 && PlayerPrefsManager.GainDialFirstReward && PlayerPrefsManager.LuckyDrawNumber == 0)
        {
            // The lottery step needs highest level exactly 7, the first dial reward already gained
            // and a lucky-draw count of zero.
            Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.Lottery);
            PopupSpecialTutorial.Instance.ShowHand(ButtonLuckyDraw, Vector3.zero, "tutorial_lottery", false);
        }
        else if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Book))
        {
            // A Book step that is already running only gets its hand re-shown over the album
            // button; no new step is started.
            PopupSpecialTutorial.Instance.ShowHand(ButtonAlbum, new Vector3(60, -80), "tutorial_book", false);
        }
    }

    /// <summary>
    /// Shared handler for the plain buttons. It finds the pressed one by comparing against the
    /// serialized references, plays the button sound and opens its popup. A click matching none
    /// still runs ChangeDoubleEarnButtonState.
    /// </summary>
    private void OnClickEvent(GameObject gameObjectClick)
    {
        ChangeDoubleEarnButtonState();
        if (gameObjectClick.Equals(ButtonShop))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupShop();
        }
        else if (gameObjectClick.Equals(ButtonOptions))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupOption();
        }
        else if (gameObjectClick.Equals(ButtonAchievement))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupAchievement();
            // Opening achievements also clears their exclamation mark.
            HideExclamationAchievement();
        }
        else if (gameObjectClick.Equals(ButtonUpgrade))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupUpgradeBox();
        }
        else if (gameObjectClick.Equals(ButtonDoubleMoney))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupDoubleMoney();
        }
        else if (gameObjectClick.Equals(ButtonAlbum))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupPhotoBook();
        }
        else if (gameObjectClick.Equals(ButtonLuckyDraw))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            PopupManager.Instance.ShowPopupLuckyDraw();

        }
        else if (gameObjectClick.Equals(ButtonBBS))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            // BBS opens through the SDK controller instead of a popup.
            PrironorSDKController.GetInstance().ShowBBS();
        }
    }

    /// <summary>
    /// SpriteButtonShop holds the unlocked sprite at index 0 and the locked one at 1. Locking also
    /// disables the Button and the image's raycasts, so it cannot be pressed.
    /// </summary>
    public void ChangeShopState(bool unlock)
    {
        ButtonShopScript.enabled = unlock;
        ImageButtonShop.raycastTarget = unlock;
        ImageButtonShop.sprite = SpriteButtonShop[unlock ? 0 : 1];
    }

    /// <summary>
    /// Does nothing once the double-money button is active. Otherwise it activates it and, with
    /// show true, returns the album button to the position recorded in Start.
    /// </summary>
    void ChangeDoubleEarnButtonState()
    {
        if (ButtonDoubleMoney.activeSelf)
            return;
        bool show = true;
        ButtonDoubleMoney.SetActive(show);
        ButtonAlbum.transform.localPosition = show ? albumOriginalPos : doubleMoneyOriginalPos;
    }

    /// <summary>
    /// Hides both the BBS and achievement buttons on every call, whatever the switch state.
    /// </summary>
    void ChangeBBSButtonState()
    {
        ButtonBBS.SetActive(false);
        ButtonAchievement.SetActive(false);
    }

    /// <summary>
    /// SpriteButtonDoubleMoney needs four entries: 2 and 3 are the normal and pressed sprites while
    /// time is positive, and 0 and 1 are used for time 0 or below.
    /// </summary>
    public void ChangeDoubleMoneyState(int time)
    {
        if (time > 0)
        {
            ImageButtonDoubleMoney.sprite = SpriteButtonDoubleMoney[2];
            // SpriteState is a struct, so it is copied, edited and assigned back; changing the
            // property's returned copy would not reach the button.
            SpriteState doubleMoneySpriteState = ButtonDoubleMoneyScript.spriteState;
            doubleMoneySpriteState.pressedSprite = SpriteButtonDoubleMoney[3];
            ButtonDoubleMoneyScript.spriteState = doubleMoneySpriteState;
        }
        else
        {
            ImageButtonDoubleMoney.sprite = SpriteButtonDoubleMoney[0];
            SpriteState doubleMoneySpriteState = ButtonDoubleMoneyScript.spriteState;
            doubleMoneySpriteState.pressedSprite = SpriteButtonDoubleMoney[1];
            ButtonDoubleMoneyScript.spriteState = doubleMoneySpriteState;
        }
    }

    public void ShowExclamationShop()
    {
        // Shows the mark at (-135, 82) in anchored coordinates. Hiding moves it 10000 units right
        // instead of deactivating it.
        ImageExclamationShop.anchoredPosition = Vector2.right * -135f + Vector2.up * 82f;
    }

    public void HideExclamationShop()
    {
        ImageExclamationShop.anchoredPosition = Vector2.right * 10000f;
    }

    public void ShowExclamationAchievement()
    {
        ImageExclamationAchievement.anchoredPosition = Vector2.right * -65f + Vector2.up * 55f;
    }

    public void HideExclamationAchievement()
    {
        ImageExclamationAchievement.anchoredPosition = Vector2.right * 10000f;
    }
}
