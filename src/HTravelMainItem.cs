/*
 * Shows one travel destination in a list and responds to taps on it. UpdateContent stores the
 * HTravelData and fills in progress, photo, name, duration and reward. From HTravelManager state
 * it then picks one of four looks: condition unmet (greyed and untappable), condition met but
 * locked, in progress, or all stories done. Taps on the photo or the lock button go to _OnClick,
 * which reads the stored data, so UpdateContent must run before the first tap. _OnClick either
 * unlocks through a rewarded video and refreshes the item, or opens the matching popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HTravelMainItem : MonoBehaviour
{
    [SerializeField] private Image _imgName;
    [SerializeField] private Image _imgPhoto;
    [SerializeField] private Image _imgLock;
    [SerializeField] private Image _imgComplete;
    [SerializeField] private Image _imgCompleteTitle;
    [SerializeField] private Text _txtProgress;
    [SerializeField] private Slider _slider;
    [SerializeField] private GameObject _btnLock;
    [SerializeField] private Text _txtDuration;
    [SerializeField] private Text _txtReward;

    [SerializeField] private Material _matGrey;

    private HTravelData _data;

    // Use this for initialization
    void Start ()
    {
        // If the photo has no Button, it gets one with no visual transition; both the photo and
        // the lock button then call _OnClick.
        var btn = _imgPhoto.GetComponent<Button>();
        if (btn == null)
        {
            btn = _imgPhoto.gameObject.AddComponent<Button>();
            btn.transition = Selectable.Transition.None;
        }
        btn.onClick.AddListener(_OnClick);
        _btnLock.GetComponent<Button>().onClick.AddListener(_OnClick);
    }
	
    public void UpdateContent(HTravelData data)
    {
        _data = data;
        var cnt = Singleton<HTravelManager>.Instance.GetCompleteTravelStoryCount(_data.id);
        var total = Singleton<HTravelManager>.Instance.GetTravelStory(_data.id).Count;

        _txtProgress.text = HLocalizationManager.Localize("travel_main_progress", new object[] { cnt, total });
        // Fraction of stories completed, for example 3 of 5 gives 0.6. The float cast keeps
        // integer division from rounding the result down to 0.
        _slider.value = (float)cnt / total;
        _imgPhoto.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_data.photo);
        _imgName.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_data.imgName);
        _imgName.SetNativeSize();
        _txtDuration.text = HLocalizationManager.Localize("travel_main_item_duration", new object[] { SystemTools.TimeStringChinese(_data.duration) });
        _txtReward.text = HLocalizationManager.Localize("travel_main_item_reward", new object[] { _data.noStoryHeart });

        // Until the travel's condition is met, the item is greyed out whatever its progress.
        if (Singleton<HTravelManager>.Instance.IsCompleted(_data.condition))
        {
            // With every story done, the item shows the completed badge and title and hides
            // timing, reward and progress.
            if (cnt >= total)
            {
                _imgComplete.enabled = true;
                _imgCompleteTitle.enabled = true;
                _txtDuration.enabled = false;
                _txtReward.enabled = false;
                _imgLock.enabled = false;
                _btnLock.SetActive(false);
                _imgPhoto.raycastTarget = true;
                _txtProgress.enabled = false;
                _imgName.enabled = true;
                _slider.gameObject.SetActive(false);
            }
            else if (Singleton<HTravelManager>.Instance.states.unlockTravels.Contains(_data.id))
            {
                _imgComplete.enabled = false;
                _imgCompleteTitle.enabled = false;
                _txtDuration.enabled = true;
                _txtReward.enabled = true;
                _imgLock.enabled = false;
                _btnLock.SetActive(false);
                _imgPhoto.raycastTarget = true;
                _txtProgress.enabled = true;
                _imgName.enabled = true;
                _slider.gameObject.SetActive(true);
            }
            else
            {
                _imgComplete.enabled = false;
                _imgCompleteTitle.enabled = false;
                _txtDuration.enabled = false;
                _txtReward.enabled = false;
                _imgLock.enabled = true;
                _btnLock.SetActive(true);
                _imgPhoto.raycastTarget = true;
                _txtProgress.enabled = false;
                _imgName.enabled = false;
                _slider.gameObject.SetActive(false);
            }
            // Clears the grey material that an earlier call in the unmet branch may have set,
            // since the same item is redrawn after an unlock.
            _imgPhoto.material = null;
            _imgLock.material = null;
        }
        else
        {
            _imgComplete.enabled = false;
            _imgCompleteTitle.enabled = false;
            _txtDuration.enabled = false;
            _txtReward.enabled = false;
            _imgLock.enabled = true;
            _btnLock.SetActive(false);
            // The photo stops taking raycasts and the lock button is hidden, so taps cannot reach
            // _OnClick from this state.
            _imgPhoto.raycastTarget = false;
            _txtProgress.enabled = false;
            _imgName.enabled = false;
            _slider.gameObject.SetActive(false);
            _imgPhoto.material = _matGrey;
            _imgLock.material = _matGrey;
        }
    }

    private void _OnClick()
    {
        // Taps do nothing while the condition is unmet.
        if (Singleton<HTravelManager>.Instance.IsCompleted(_data.condition))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            if (!Singleton<HTravelManager>.Instance.states.unlockTravels.Contains(_data.id))
            {
                // Plays the TravelUnlock video ad; its delegate unlocks the travel and redraws
                // this item, which moves it to the in-progress look.
                PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.TravelUnlock, delegate
                {
                    Singleton<HTravelManager>.Instance.Unlock(_data.id);
                    UpdateContent(_data);
                }, null, 0);
            }
            else if (Singleton<HTravelManager>.Instance.IsCompleted(_data.id))
            {
                SingletonMono<PopupManager>.Instance.HideHPopup("PopupTravelMain");
                SingletonMono<PopupManager>.Instance.ShowHPopup("PopupTravelComplete", _data);
            }
            else
            {
                // Starting a trip needs at least one checked-in cat; otherwise a floating tip
                // appears and the list stays open.
                if (Singleton<HApartmentManager>.Instance.GetCheckedInCount() > 0)
                {
                    SingletonMono<PopupManager>.Instance.HideHPopup("PopupTravelMain");
                    SingletonMono<PopupManager>.Instance.ShowHPopup("PopupTravelSelectCat", _data);
                }
                else
                {
                    PopupFloatingTips.ShowTips(HLocalizationManager.Localize("apartment_no_cat_checkin"));
                }
            }
        }
    }
}
