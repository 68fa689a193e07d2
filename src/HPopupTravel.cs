/*
 * Shows the cat's current travel, read from the shared HTravelManager.states, in one of three
 * layouts. While the travel is running, Update redraws the countdown about once a second. Once it
 * is over with a story (storyId > 0), taps on the panel step through the story's talks. Once it is
 * over without a story (storyId < 0), an aside text and the reward are shown. Whenever the manager
 * raises onStateUpdated, _UpdateContent runs again. The Home and Close buttons collect the reward
 * and fly heart particles to the home screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HPopupTravel : HPopup
{
    public const string NAME = "PopupTravel";

    [SerializeField] private GameObject _conAvatar;
    [SerializeField] private GameObject _conVisitor;
    [SerializeField] private Image _imgName;
    [SerializeField] private Image _imgPhoto;
    [SerializeField] private Text _txtProgress;
    [SerializeField] private Slider _slider;
    [SerializeField] private Image _imgAvatar;
    [SerializeField] private Image _imgVisitor;
    [SerializeField] private Image[] _imgAvatarOrnaments = new Image[] { };
    [SerializeField] private GameObject _conAvatarBubble;
    [SerializeField] private Text[] _txtAvatarBubble;
    [SerializeField] private GameObject _conGrassWithoutVisitor;
    [SerializeField] private GameObject _conVisitorBubble;
    [SerializeField] private Text[] _txtVisitorBubble;
    [SerializeField] private GameObject _conGrassWithVisitor;
    [SerializeField] private Text _txtContent;
    [SerializeField] private Text _txtCountdown;
    [SerializeField] private Slider _sliderCountdown;
    [SerializeField] private GameObject _btnHome;
    [SerializeField] private GameObject _btnShare;
    [SerializeField] private GameObject _conReward;
    [SerializeField] private Text _txtReward;
    [SerializeField] private GameObject _btnVideo;
    [SerializeField] private Text _txtVideo;
    [SerializeField] private RectTransform _transBG;
    [SerializeField] private GameObject _btnContinue;
    [SerializeField] private Image _imgNewStory;

    /// <summary>
    /// Seconds gathered from Time.deltaTime; Update acts each time this reaches 1.
    /// </summary>
    private float _time;
    /// <summary>
    /// Set by _UpdateContent when the remaining time is zero or less. Update then stops ticking,
    /// and OnClickBtnClose may grant the reward.
    /// </summary>
    private bool _isTravelComplete;
    /// <summary>
    /// Talks of the story being shown; null until a finished story is loaded. _talkIndex is -1
    /// before the first tap, so the story's first talk is index 0.
    /// </summary>
    private HStoryData[] _talks;
    private int _talkIndex;
    private int _catId;
    private int _travelId;

    void Start()
    {
        // Subscribed once for the object's lifetime; OnDestroy unsubscribes.
        Singleton<HTravelManager>.Instance.onStateUpdated += Instance_onStateUpdated;
    }

    void OnDestroy()
    {
        Singleton<HTravelManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
    }

    /// <summary>
    /// Re-renders only while visible and while a travel is active (travelId &gt; 0). A hidden popup
    /// or a cleared travel is left as it is.
    /// </summary>
    private void Instance_onStateUpdated()
    {
        if (IsShow && Singleton<HTravelManager>.Instance.states.travelId > 0)
        {
            _UpdateContent();
        }
    }

    public override void Show(object data)
    {
        // Clears the previous story's talks so that OnClickPanel cannot step through them before
        // _UpdateContent loads new ones.
        _talkIndex = 0;
        _talks = null;
        MoveInScreen();
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        var states = Singleton<HTravelManager>.Instance.states;
        var data = Singleton<HTravelManager>.Instance.GetTravelData(states.travelId);
        var progress = Singleton<HTravelManager>.Instance.GetCompleteTravelStoryCount(data.id);
        var maxProgress = Singleton<HTravelManager>.Instance.GetTravelStory(data.id).Count;
        _txtProgress.text = HLocalizationManager.Localize("travel_main_progress", progress, maxProgress);
        // Progress bar as a fraction, e.g. 3 of 8 stories done gives 0.375.
        _slider.value = (float)progress / maxProgress;
        _imgPhoto.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(data.photo);
        _imgName.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(data.imgName);
        _imgName.SetNativeSize();
        _catId = states.catId;
        _travelId = states.travelId;
        var currentTime = DateTimeUtil.FromDateTime(System.DateTime.Now);
        var maxTime = Singleton<HTravelManager>.Instance.GetTravelDuration();
        // Time left, counting from the start time, with any time earned from video ads taken off.
        // Example: time 1000, duration 3600, now 2000, videoBuff 600 gives 1000 + 3600 - 2000 -
        // 600 = 2000.
        var remain = states.time + maxTime - currentTime - states.videoBuff;
        if (remain <= 0)
        {
            _btnVideo.SetActive(false);
            _txtVideo.enabled = false;
            // Uses the shorter background height, because the video button row is hidden once the
            // travel is over.
            _transBG.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1314);
            _isTravelComplete = true;
            if (states.storyId > 0)
            {
                _conAvatar.SetActive(false);
                _conGrassWithoutVisitor.SetActive(true);
                _conGrassWithVisitor.SetActive(false);
                _conVisitor.SetActive(true);
                _txtCountdown.enabled = false;
                _sliderCountdown.gameObject.SetActive(false);
                _btnHome.SetActive(false);
                _btnShare.SetActive(false);
                _conReward.SetActive(false);
                _txtContent.enabled = false;
                _imgNewStory.enabled = true;
                _conAvatarBubble.SetActive(false);
                _conVisitorBubble.SetActive(false);
                _btnContinue.SetActive(true);
                // The talk scene is not drawn yet. Only the new-story marker and the visitor show,
                // and the first tap on the panel moves -1 to 0, which sets up the scene in
                // _UpdateTalk.
                _talkIndex = -1;
                _talks = Singleton<HTravelManager>.Instance.GetStoryTalk(states.storyId);
                // The visitor's picture comes from the first talk's icon.
                _imgVisitor.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_talks[0].talkerIcon);
            }
            else if (states.storyId < 0)
            {
                _conAvatar.SetActive(true);
                _conAvatarBubble.SetActive(false);
                _conGrassWithoutVisitor.SetActive(true);
                _conGrassWithVisitor.SetActive(false);
                _conVisitor.SetActive(false);
                _UpdateCatPhoto(states.catId);
                _txtCountdown.enabled = false;
                _sliderCountdown.gameObject.SetActive(false);
                _btnHome.SetActive(true);
                _btnShare.SetActive(false);
                _conReward.SetActive(true);
                _btnContinue.SetActive(false);
                var aside = Singleton<HTravelManager>.Instance.GetRandomAside(states.travelId);
                // Falls back to a localized line naming the travel when the manager returns no
                // aside.
                if (string.IsNullOrEmpty(aside))
                {
                    aside = HLocalizationManager.Localize("travel_complete_story", data.name);
                }
                _txtContent.text = aside;
                _txtContent.enabled = true;
                _imgNewStory.enabled = false;
                _txtReward.text = Singleton<HTravelManager>.Instance.CalcStoryReward().ToString();
            }
            else
            {
                // When storyId is 0 the travel is done but has no story result yet. The layout is
                // left unchanged, and the next onStateUpdated runs this method again.
                Singleton<HTravelManager>.Instance.TriggerStory();
            }
        }
        else
        {
            _isTravelComplete = false;
            _conAvatar.SetActive(true);
            _conGrassWithoutVisitor.SetActive(true);
            _conGrassWithVisitor.SetActive(false);
            _conAvatarBubble.SetActive(false);
            _conVisitor.SetActive(false);
            _UpdateCatPhoto(states.catId);
            _txtContent.text = HLocalizationManager.Localize("travel_in_travel");
            _txtContent.enabled = true;
            _imgNewStory.enabled = false;
            _txtCountdown.text = SystemTools.TimeStringNoHour(remain);
            _sliderCountdown.value = (float)remain / maxTime;
            _txtCountdown.enabled = true;
            _sliderCountdown.gameObject.SetActive(true);
            _btnHome.SetActive(false);
            _btnShare.SetActive(false);
            _conReward.SetActive(false);
            _btnContinue.SetActive(false);
            // int.MaxValue in states.video hides the video offer. Otherwise the text key ends in 0
            // when video is below 1, and in 1 when it is above.
            if (Singleton<HTravelManager>.Instance.states.video < int.MaxValue)
            {
                _btnVideo.SetActive(true);
                _txtVideo.enabled = true;
                _txtVideo.text = HLocalizationManager.Localize("travel_video_countdown_" + (Singleton<HTravelManager>.Instance.states.video < 1 ? 0 : 1));
                // Taller background, used only while the video button row is visible.
                _transBG.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1464);
            }
            else
            {
                _btnVideo.SetActive(false);
                _txtVideo.enabled = false;
                _transBG.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1314);
            }
        }
    }

    /// <summary>
    /// Shows talk number index. Index 0 also builds the scene with both characters, on the grass
    /// that has the visitor. Index 0 must come first, because later indexes only change the speech
    /// parts.
    /// </summary>
    private void _UpdateTalk(int index)
    {
        _talkIndex = index;
        if (_talkIndex == 0)
        {
            var states = Singleton<HTravelManager>.Instance.states;
            _conAvatar.SetActive(true);
            _conVisitor.SetActive(true);
            _conGrassWithoutVisitor.SetActive(false);
            _conGrassWithVisitor.SetActive(true);
            _UpdateCatPhoto(states.catId);
            _txtCountdown.enabled = false;
            _sliderCountdown.gameObject.SetActive(false);
            _conReward.SetActive(false);
        }
        var talk = _talks[_talkIndex];
        // talkerType 1 speaks from the avatar bubble and type 2 from the visitor bubble. Any other
        // type is shown as plain text in _txtContent with no bubble.
        if (talk.talkerType == 1)
        {
            _conAvatarBubble.SetActive(true);
            // Both text fields in the bubble get the same line.
            _txtAvatarBubble[0].text = talk.talkerSpeak;
            _txtAvatarBubble[1].text = talk.talkerSpeak;
            _conVisitorBubble.SetActive(false);
            _imgVisitor.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(talk.talkerIcon);
            _txtContent.enabled = false;
            _imgNewStory.enabled = false;
        }
        else if (talk.talkerType == 2)
        {
            _conAvatarBubble.SetActive(false);
            _conVisitorBubble.SetActive(true);
            _txtVisitorBubble[0].text = talk.talkerSpeak;
            _txtVisitorBubble[1].text = talk.talkerSpeak;
            _imgVisitor.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(talk.talkerIcon);
            _txtContent.enabled = false;
            _imgNewStory.enabled = false;
        }
        else
        {
            _conAvatarBubble.SetActive(false);
            _conVisitorBubble.SetActive(false);
            _imgVisitor.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(talk.talkerIcon);
            _txtContent.enabled = true;
            _txtContent.text = talk.talkerSpeak;
            _imgNewStory.enabled = false;
        }

        // On the last talk Continue is replaced by the reward, Home, and Share. Share appears only
        // if HSwitchManager allows sharing.
        if (_talkIndex >= _talks.Length - 1)
        {
            _btnContinue.SetActive(false);
            _conReward.SetActive(true);
            _btnHome.SetActive(true);
            _btnShare.SetActive(Singleton<HSwitchManager>.Instance.isShareEnable);
            _txtReward.text = Singleton<HTravelManager>.Instance.CalcStoryReward().ToString();
        }
        else
        {
            _btnContinue.SetActive(true);
            _btnHome.SetActive(false);
            _btnShare.SetActive(false);
        }
    }

    public void OnClickPanel()
    {
        // Ignored when no story is loaded or the last talk is already showing. From the initial -1
        // this goes to talk 0.
        if (_talks != null && _talkIndex < _talks.Length - 1)
        {
            _UpdateTalk(_talkIndex + 1);
        }
    }

    void _UpdateCatPhoto(int catId)
    {
        _imgAvatar.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(catId);

        var ornaments = Singleton<OrnamentManager>.Instance.GetCatOrnament(catId);
        // Slots beyond the cat's ornament count are cleared of the last cat's ornaments.
        for (int i = 0; i < _imgAvatarOrnaments.Length; ++i)
        {
            _imgAvatarOrnaments[i].enabled = false;
        }
        if (ornaments != null)
        {
            // Only as many ornaments as there are image slots are drawn.
            for (int i = 0; i < Mathf.Min(ornaments.Count, _imgAvatarOrnaments.Length); ++i)
            {
                _UpdateOrnamentItem(Singleton<OrnamentManager>.Instance.GetOrnament(ornaments[i]), _imgAvatarOrnaments[i]);
            }
        }
    }

    /// <summary>
    /// Draws an ornament only if the player owns it. pos &gt; 0 makes it the first sibling, so it
    /// is drawn behind the other slots. Any other pos makes it the last sibling, drawn on top.
    /// </summary>
    private void _UpdateOrnamentItem(OrnamentData data, Image imgCatOrnament)
    {
        if (Singleton<OrnamentManager>.Instance.IsOwned(data.id))
        {
            imgCatOrnament.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentPhotoSprite(data.photo);
            if (data.pos > 0)
            {
                imgCatOrnament.transform.SetAsFirstSibling();
            }
            else
            {
                imgCatOrnament.transform.SetAsLastSibling();
            }
            imgCatOrnament.enabled = true;
        }
        else
        {
            imgCatOrnament.enabled = false;
        }
    }

    void Update()
    {
        if (!IsShow) return;
        if (_isTravelComplete) return;

        _time += Time.deltaTime;
        if (_time < 1) return;
        // Takes away one second instead of resetting to zero, so the extra time is kept. For
        // example, 1.02 leaves 0.02 for the next tick.
        _time--;
        var states = Singleton<HTravelManager>.Instance.states;

        var currentTime = DateTimeUtil.FromDateTime(System.DateTime.Now);
        var maxTime = Singleton<HTravelManager>.Instance.GetTravelDuration();
        var remain = states.time + maxTime - currentTime - states.videoBuff;
        // When time runs out, _UpdateContent switches to a finished layout and sets
        // _isTravelComplete. This stops further ticks.
        if (remain <= 0)
        {
            _UpdateContent();
        }
        else
        {
            _txtCountdown.text = SystemTools.TimeStringNoHour(remain);
            _sliderCountdown.value = (float)remain / maxTime;
        }
    }

    public void OnClickBtnHome()
    {
        // Grants the reward without any check. The Home button is only shown in the layouts that
        // also show the reward.
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
        int heart = Singleton<HTravelManager>.Instance.ReceiveStoryReward();
        _FlyReward(heart);
    }

    public void OnClickBtnShare()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        HCanvasShare.Show(HCanvasShare.Type.Travel, _catId, "32", "travel_share_" + _travelId, null);
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
        if (!_isTravelComplete) return;
        var states = Singleton<HTravelManager>.Instance.states;
        // The reward is granted only after a travel with no story, or after the last talk of a
        // story. Closing during the travel or partway through a story grants nothing here.
        if (states.storyId < 0 || (states.storyId > 0 && _talks != null && _talkIndex >= _talks.Length - 1))
        {
            int heart = Singleton<HTravelManager>.Instance.ReceiveStoryReward();
            _FlyReward(heart);
        }
    }

    /// <summary>
    /// Flies heart particles from the reward text to the home screen's heart position. The first
    /// FlyData's third value is numParticles * 3, never below 50: 10 particles give 50 and 30 give
    /// 90.
    /// </summary>
    void _FlyReward(int heart)
    {
        var numParticles = Game.UI.Utility.FlyUtility.GetNumParticles(heart);
        var flySprite = SingletonMono<AllOtherSprite>.Instance.GetOtherSprite("icon_heart_big");
        var source = _txtReward.rectTransform.position;
        var target = HApartmentHomeUI.instance.heartPosition;
        Game.UI.Utility.FlyUtility.Apply(SingletonMono<PopupManager>.Instance.canvas, flySprite, 1000, numParticles, new Game.UI.Utility.FlyData(0.5f, source, Mathf.Max(numParticles * 3.0f, 50)), new Game.UI.Utility.FlyData(0.5f, target, 0), null, true);
    }

    public void OnClickBtnVideo()
    {
        // When the ad succeeds, the manager raises videoBuff, which is taken off the remaining
        // time in the formula used by _UpdateContent and Update.
        PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.Travel, delegate () {
            Singleton<HTravelManager>.Instance.IncreaseVideoBuff();
        }, null, 0);
    }
}
