/*
 * Seven-day sign-in popup that shows each day's slot as claimable, already received or upcoming,
 * based on HDailySignManager. Every slot button and the main receive button call the same
 * ReceiveReward, so a claim goes to the manager's next day whichever slot was tapped. The
 * manager's state event then redraws the popup while it is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDailySign : HPopup
{
    public const string NAME = "PopupDailySign";

    /// <summary>
    /// Serializable so slots can be set up in the inspector; imgReceived and imgIcon may be left
    /// empty.
    /// </summary>
    [System.Serializable]
    public class SignItem
    {
        public Button btnItem;
        public Image imgItem;
        public Text txtItem;

        public Image imgIcon;
        public Image imgReceived;
    }

    [SerializeField]
    private SignItem[] _items;

    [SerializeField]
    private Button _btnReceive;

    [SerializeField]
    private Button _btnClose;

    [SerializeField]
    private Sprite[] _spIcons;


	private void Start ()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].btnItem.onClick.AddListener(_OnClickBtnReceive);
        }
        _btnReceive.onClick.AddListener(_OnClickBtnReceive);
        _btnClose.onClick.AddListener(_OnClickBtnClose);
        // Unsubscribed in OnDestroy.
        Singleton<HDailySignManager>.Instance.onStateUpdated += Instance_onStateUpdated;
    }

    private void OnDestroy()
    {
        Singleton<HDailySignManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
    }

    private void _OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
    }

    private void Instance_onStateUpdated()
    {
        // Updates while hidden are skipped; Show redraws from the current state anyway.
        if (IsShow == true)
        {
            _UpdateContent();
        }
    }

    private void _OnClickBtnReceive()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        Singleton<HDailySignManager>.Instance.ReceiveReward();
    }

    public override void Show(object data)
    {
        MoveInScreen();
        // Closes the special tutorial so it does not overlap this popup.
        if (PopupSpecialTutorial.Instance.IsShow)
        {
            PopupSpecialTutorial.Instance.Close();
        }
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        bool isReceiveEnable = Singleton<HDailySignManager>.Instance.IsReceiveEnable();
        int nextSignDay = Singleton<HDailySignManager>.Instance.GetNextSignDay();
        if (isReceiveEnable == true)
        {
            // Wraps into the next week once: day 8 becomes 1. This happens only when a claim is
            // open; when nothing is claimable, day 8 leaves all seven slots shown as received.
            if (nextSignDay > 7)
            {
                nextSignDay -= 7;
            }
            for (int i = 0; i < _items.Length; i++)
            {
                HDailySignData hDailySignData = Singleton<HDailySignManager>.Instance.GetByDay(i + 1);
                _items[i].txtItem.text = hDailySignData.title;
                // With a claim open, the next day's button is shown and tappable, earlier days
                // show a disabled button with the received mark, and later days show only the
                // plain image.
                if (i + 1 == nextSignDay)
                {
                    _UpdateItemContent(_items[i], true, true, false, false, hDailySignData.reward);
                }
                else if (i + 1 < nextSignDay)
                {
                    _UpdateItemContent(_items[i], true, false, false, true, hDailySignData.reward);
                }
                else
                {
                    _UpdateItemContent(_items[i], false, false, true, false, hDailySignData.reward);
                }
            }
        }
        else
        {
            for (int j = 0; j < _items.Length; j++)
            {
                HDailySignData hDailySignData = Singleton<HDailySignManager>.Instance.GetByDay(j + 1);
                _items[j].txtItem.text = hDailySignData.title;
                // With no claim open, the next day and those after it show the plain image as
                // upcoming.
                if (j + 1 < nextSignDay)
                {
                    _UpdateItemContent(_items[j], true, false, false, true, hDailySignData.reward);
                }
                else
                {
                    _UpdateItemContent(_items[j], false, false, true, false, hDailySignData.reward);
                }
            }
        }
        _btnReceive.interactable = isReceiveEnable;
    }

    private void _UpdateItemContent(SignItem item, bool btnEnable, bool btnInteractable, bool imgEnable, bool isReceived, int rewardType)
    {
        item.btnItem.gameObject.SetActive(btnEnable);
        item.btnItem.interactable = btnInteractable;
        item.imgItem.enabled = imgEnable;
        if (item.imgReceived != null)
        {
            item.imgReceived.enabled = isReceived;
        }
        if (item.imgIcon != null)
        {
            // Reward type 2 gets the alternate icon only when some ornament can be upgraded; every
            // other case uses the first icon.
            if (rewardType == 2 && Singleton<OrnamentManager>.Instance.IsCanUpgradeOrnaments())
            {
                item.imgIcon.sprite = _spIcons[1];
            }
            else
            {
                item.imgIcon.sprite = _spIcons[0];
            }
        }
    }
}
