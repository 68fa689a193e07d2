/*
 * Runs the apartment HUD. It shows the heart count and picks one of three panels from manager
 * state: buy, ace adjustment, or the default furniture controls. It also switches between the tour
 * button and an in-travel view with a countdown. Manager events trigger rebuilds, and a
 * once-per-second tick in Update refreshes the travel countdown and the board badge. The same tick
 * shows rotating tips and pulses a random button after a stretch without clicks. Awake publishes
 * the component through a static accessor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HApartmentHomeUI : MonoBehaviour {

    [SerializeField] Text _txtHeart;
    [SerializeField] GameObject _conOutFurniture;
    [SerializeField] HAdjustFurnitureAce _conAdjustAce;
    [SerializeField] HBuyFurniture _conBuyFurniture;
    [SerializeField] GameObject _btnBook;
    [SerializeField] GameObject _btnTour;
    [SerializeField] GameObject _btnTourInTravel;
    [SerializeField] Image _imgTourCat;
    [SerializeField] Image _imgTourNewEvent;
    [SerializeField] Image _imgTourNewEventInBoard;
    [SerializeField] Text _txtTourCountdown;
    [SerializeField] GameObject _conTourCountdown;
    [SerializeField] GameObject _btnBoard;
    [SerializeField] GameObject _btnDirectHeart;

    float _pingPongCheckTime;
    float _tipCheckTime;
    float _time;
    bool _isInTravel;
    /// <summary>
    /// Set in Awake; the most recent instance replaces any earlier one.
    /// </summary>
    static HApartmentHomeUI _instance;

    public Vector3 heartPosition {
        get {
            return _txtHeart.rectTransform.position;
        }
    }

    public static HApartmentHomeUI instance {
        get {
            return _instance;
        }
    }

    void Awake() {
        _instance = this;
    }

    /// <summary>
    /// Builds the initial view before subscribing, so the HUD is filled without waiting for an
    /// event.
    /// </summary>
    void Start() {
        _UpdateContent();

        Singleton<HApartmentManager>.Instance.onHeartUpdated += Instance_onHeartUpdated;
        Singleton<HApartmentManager>.Instance.onStateUpdated += Instance_onStateUpdated;
        Singleton<HApartmentManager>.Instance.onFurnitureStateChanged += Instance_onFurnitureStateChanged;
        SingletonMono<HCatSceneManager>.Instance.onModeChanged += Instance_onModeChanged;


        Singleton<HTravelManager>.Instance.onStateUpdated += HTravelManager_onStateUpdated;

        Singleton<HSpecialTutorialManager>.Instance.onTutorialStep += Instance_onTutorialStep;
    }

    void OnDestroy() {
        Singleton<HApartmentManager>.Instance.onHeartUpdated -= Instance_onHeartUpdated;
        Singleton<HApartmentManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
        Singleton<HApartmentManager>.Instance.onFurnitureStateChanged -= Instance_onFurnitureStateChanged;
        Singleton<HTravelManager>.Instance.onStateUpdated -= HTravelManager_onStateUpdated;
        Singleton<HSpecialTutorialManager>.Instance.onTutorialStep -= Instance_onTutorialStep;
    }

    void Instance_onHeartUpdated() {
        _txtHeart.text = Singleton<HApartmentManager>.Instance.heart.ToString();
    }

    void Instance_onTutorialStep(HSpecialTutorialStep step) {

        if (step == HSpecialTutorialStep.Apartment_Tour) {

            PopupSpecialTutorial.Instance.ShowHand(_btnTour, new Vector3(50, -70, 0), "tutorial_apartment_tour", false, Vector3.down * 400);
        }

    }

    void Instance_onFurnitureStateChanged() {
        _UpdateContent();
    }

    /// <summary>
    /// A travel change refreshes both the apartment tour button and the board badge.
    /// </summary>
    void HTravelManager_onStateUpdated() {
        _UpdateTravelContent();
        _UpdateContentInBoard();
    }

    void Instance_onModeChanged() {
        _UpdateContent();
    }

    void Instance_onStateUpdated() {
        _UpdateContent();
    }

    /// <summary>
    /// A pending purchase takes priority over a tried preview, and the default controls show only
    /// when neither is active. With a prepared id of 3 and a tried id of 5, the buy panel shows.
    /// </summary>
    void _UpdateContent() {
        _txtHeart.text = Singleton<HApartmentManager>.Instance.heart.ToString();

        if (Singleton<HApartmentManager>.Instance.currentPrepareBuyFurnitureId > 0) {

            _conBuyFurniture.gameObject.SetActive(true);

            _conBuyFurniture.UpdateContent();

            _conAdjustAce.gameObject.SetActive(false);
            _conOutFurniture.SetActive(false);

        } else if (Singleton<HApartmentManager>.Instance.currentTryFurnitureId > 0) {

            _conBuyFurniture.gameObject.SetActive(false);

            _conAdjustAce.gameObject.SetActive(true);
            _conAdjustAce.UpdateContent();
            _conOutFurniture.SetActive(false);


        } else {
            _conBuyFurniture.gameObject.SetActive(false);

            _conAdjustAce.gameObject.SetActive(false);
            _conOutFurniture.SetActive(true);

            // Returning to the default view ends the running apartment tutorial.
            if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment)) {
                Singleton<HSpecialTutorialManager>.Instance.Complete(HSpecialTutorialType.Apartment);
            }

            // The book hint is shown only when no other page is open, so the hand never points
            // through a popup.
            if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_Book) && !SingletonMono<PopupManager>.Instance.HasOtherPageShow()) {
                PopupSpecialTutorial.Instance.ShowHand(_btnBook, new Vector3(80f, -70, 0), "tutorial_apartment_checkin", false, Vector3.down * 400);
            }
        }

        _UpdateTravelContent();
    }

    void _UpdateTravelContent() {

        var travelState = Singleton<HTravelManager>.Instance.states;

        _isInTravel = travelState.travelId > 0;

        if (_isInTravel) {
            _btnTour.SetActive(false);
            _btnTourInTravel.SetActive(true);

            _imgTourCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(travelState.catId);

            var currentDateTimeInt = DateTimeUtil.FromDateTime(System.DateTime.Now);

            var travelDuration = Singleton<HTravelManager>.Instance.GetTravelDuration();

            // Remaining time is start time plus travel duration, minus now, minus the video
            // reduction. For example, 1000 + 3600 − 4000 − 300 leaves 300, so the countdown shows;
            // a reduction of 600 gives 0, so the new-event badge shows instead.
            var duration = travelState.time + travelDuration - currentDateTimeInt - travelState.videoBuff;

            if (duration <= 0) {

                _imgTourNewEvent.enabled = true;
                _conTourCountdown.SetActive(false);

            } else {
                _imgTourNewEvent.enabled = false;
                _conTourCountdown.SetActive(true);
                _txtTourCountdown.text = SystemTools.TimeStringNoHour(duration);
            }

        } else {
            _btnTour.SetActive(true);
            _btnTourInTravel.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same remaining-time formula, but only toggles the badge shown in board mode.
    /// </summary>
    void _UpdateContentInBoard() {

        var travelState = Singleton<HTravelManager>.Instance.states;

        if (travelState.travelId > 0) {

            var currentDateTimeInt = DateTimeUtil.FromDateTime(System.DateTime.Now);

            var travelDuration = Singleton<HTravelManager>.Instance.GetTravelDuration();

            var duration = travelState.time + travelDuration - currentDateTimeInt - travelState.videoBuff;

            if (duration <= 0) {
                _imgTourNewEventInBoard.enabled = true;
            }
            else {
                _imgTourNewEventInBoard.enabled = false;
            }
        } else {
            _imgTourNewEventInBoard.enabled = false;
        }
    }

    void Update() {

        // Any left click restarts the idle count for the button pulse.
        if (Input.GetMouseButtonDown(0)) {
            _pingPongCheckTime = 0;
        }

        _time = _time + Time.deltaTime;

        if (_time < 1) {
            return;
        }

        // Subtracting 1 keeps the leftover fraction: 0.98 + 0.05 gives 1.03, a tick runs, and 0.03
        // carries over. At most one tick runs per frame.
        _time--;

        if (SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Board) {

            _UpdateContentInBoard();

        } else if (SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Apartment) {

            _tipCheckTime++;

            // Above 20 ticks a random tip with key suffix 0 to 4 shows, roughly every 21 seconds,
            // unless another page is open.
            if (_tipCheckTime > 20) {
                if (!SingletonMono<PopupManager>.Instance.HasOtherPageShow()) {
                    PopupHorselightTips.ShowTips(HLocalizationManager.Localize("horselight_tip_in_apartment_" + UnityEngine.Random.Range(0, 5)));
                }

                _tipCheckTime = 0;
            }

            _pingPongCheckTime++;

            // After 10 idle ticks, one candidate button pulses 1 to 1.2 to 1 twice. The board
            // button is always a candidate, the tour button only when not travelling, and the
            // direct-heart button only when it is enabled.
            if (_pingPongCheckTime > 9) {

                var list = new System.Collections.Generic.List<Transform>() { _btnBoard.transform };


                if (Singleton<HTravelManager>.Instance.states.travelId == 0) {
                    list.Add(_btnTour.transform);
                }

                if (Singleton<HAdShareStateManager>.Instance.IsDirectHeartEnable()) {
                    list.Add(_btnDirectHeart.transform);
                }

                var t = list[Random.Range(0, list.Count)];

                DOTween.Sequence().Append(t.DOScale(1.2f, 1f).SetEase(Ease.InOutSine)).Append(t.DOScale(1f, 1f).SetEase(Ease.InOutSine)).SetLoops(2);


                _pingPongCheckTime = 0;
            }



            // Refreshes the travel countdown once per tick while in apartment mode.
            _UpdateTravelContent();
        }
    }

    public void OnClickBtnBook() {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        // Passing 0 opens the photo book without a specific furniture piece, unlike a tap on a
        // furniture slot.
        SingletonMono<PopupManager>.Instance.ShowHPopup("PopupApartmentPhotoBook", 0);
    }

    public void OnClickBtnTour() {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

        // Closes any tutorial hand first, so it does not stay over the opened popup.
        if (PopupSpecialTutorial.Instance.IsShow) {
            PopupSpecialTutorial.Instance.Close();
        }

        // An active travel opens its status popup; otherwise the popup for choosing a travel
        // opens.
        if (Singleton<HTravelManager>.Instance.states.travelId > 0) {
            SingletonMono<PopupManager>.Instance.ShowHPopup("PopupTravel");
        } else {
            SingletonMono<PopupManager>.Instance.ShowHPopup("PopupTravelMain");
        }
    }

    public void OnClickBtnFurniture() {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        SingletonMono<HCatSceneManager>.Instance.ChangeMode(HCatSceneManager.Mode.Apartment);
    }

    /// <summary>
    /// Offers the checked-in cats' video hearts in a dialog; its OK plays a video that pays them and
    /// counts one toward the daily limit. Too soon or past the limit only a tip shows.
    /// </summary>
    public void OnClickBtnVideo() {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

        if (!Singleton<HAdShareStateManager>.Instance.IsDirectHeartEnable()) {
            PopupFloatingTips.ShowTips(HLocalizationManager.Localize("apartment_video_heart_limit"));
            return;
        }

        // The amount is read before the dialog opens, so the reward paid matches the count the
        // dialog shows.
        int heart = Singleton<HApartmentManager>.Instance.GetVideoHeart();

        SingletonMono<PopupManager>.Instance.ShowHPopup(PopupDialog.NAME, new PopupDialog.Data() {
            content = HLocalizationManager.Localize("apartment_video_heart_content"),
            labelCount = heart.ToString(),
            labelOK = HLocalizationManager.Localize("apartment_video_heart_ok"),
            icon = SingletonMono<AllOtherSprite>.Instance.GetOtherSprite("icon_heart_big"),
            callback = (ok) => {
                if (ok) {
                    PrironorAdController.GetInstance().CheckAndShowVideoAd(15, () => {
                        Singleton<HApartmentManager>.Instance.IncreaseHeart(heart);
                        Singleton<HAdShareStateManager>.Instance.DoDirectHeart();
                    }, null, AD_BLOCKID_INDEX.DlogID.HeartReward);
                }
            }
        });
    }

    public void OnClickBtnQuitFurniture() {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        SingletonMono<HCatSceneManager>.Instance.ChangeMode(HCatSceneManager.Mode.Board);
    }
}
