/*
 * Popup offering a timed double-money boost through a rewarded video. Its button acts only while
 * PlayerPrefsManager.DoubleMoneyTime is zero or less. After the ad succeeds it starts the boost in
 * GameSystem, shows the 2x-active popup and slides out. Outside code drives the remaining-time
 * text, the slider and CheckButtonState, which switches the button between two looks depending on
 * whether time remains.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 双倍收益弹窗继承自Popup </summary>
public class PopupDoubleMoney : Popup
{
    /// <summary> 双倍观看 的 按钮 </summary>
    [SerializeField] private GameObject ButtonDoIt;

    /// <summary> 关闭 弹窗</summary>
    [SerializeField] private GameObject ButtonClose; 

    /// <summary> 玩法的按钮的-----图片 </summary>
    [SerializeField] private Image ImageButtonDoIt;

    /// <summary> 玩法的按钮的-----图片--------墨绿 黄色 </summary>
    [SerializeField] private Sprite[] SpriteButtonDoIt;

    /// <summary> 玩法的按钮 ------- 脚本</summary>
    [SerializeField] private Button ButtonDoItScript;

    /// <summary> 剩余时间 </summary>
    [SerializeField] private Text TextRemainTime;

    /// <summary> 滑动条 </summary>
    [SerializeField] private Slider SliderTime;

    /// <summary> 文字上边的动画条 </summary>
    [SerializeField] private RectTransform RectTransformLight;

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
    void Start()
    {
        // Both buttons share OnClickEvent. A click on ButtonDoIt while DoubleMoneyTime is above
        // zero matches neither branch and does nothing.
        AddClickEvent(ButtonDoIt, OnClickEvent);
        AddClickEvent(ButtonClose, OnClickEvent);
    }

    //---------------------------------------------------
    //---------------------------------------------------
    /// <summary>
    /// 显示 双倍收益页面
    /// </summary>
    public void ShowDoubleMoney()
    {
        MoveInScreen();
    }

    //---------------------------------------------------
    //---------------------------------------------------
    private void OnClickEvent(GameObject gameObjectClick)
    {
        //点击双倍观看广告按钮
        if (gameObjectClick.Equals(ButtonDoIt) && (PlayerPrefsManager.DoubleMoneyTime <= 0))
        {
            //按键声音音效
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            //播放双倍广告
            PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.DoubleCoin, () =>
            {
                //关键：播放视频广告成功的回调函数

                //点击咖啡按钮
                SingletonMono<GameSystem>.Instance.StartDoubleMoney();
                // Runs only in the ad success callback, after StartDoubleMoney. No failure
                // callback is passed, so nothing here closes the popup if the ad does not
                // complete.
                SingletonMono<PopupManager>.Instance.ShowPopup2XMoneyActive();
                MoveOutScreen();

            }, null, 0);
        }
        //点击关闭弹窗
        else if (gameObjectClick.Equals(ButtonClose))
        {
            //按键声音音效
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
        }
    }


    //---------------------------------------------------
    //---------------------------------------------------
    /// <summary>
    /// 设置 咖啡时间
    /// </summary>
    /// <param name="timeString"></param>
    public void SetTextRemainTime(string timeString)
    {
        // The text is shown as given, so the caller does the time formatting.
        TextRemainTime.text = timeString;
    }

    //---------------------------------------------------
    //---------------------------------------------------
    /// <summary>
    /// 设置 进度条
    /// </summary>
    /// <param name="timeValue"></param>
    public void SetSliderTime(float timeValue)
    {
        // The slider value is taken as given; its range comes from the Slider's own min and max.
        SliderTime.value = timeValue;
    }

    //---------------------------------------------------
    //---------------------------------------------------
    /// <summary>
    /// 检查按钮状态
    /// </summary>
    /// <param name="time">秒数，大于0 或 储备值是否大于0</param>
    public void CheckButtonState(float time)
    {
        // While time remains, the light strip sits 275 units up, the button image gets
        // SpriteButtonDoIt[1] and its Button component is disabled.
        if (time > 0)
        {
            RectTransformLight.anchoredPosition = 275 * Vector2.up;

            ImageButtonDoIt.sprite = SpriteButtonDoIt[1];

            ButtonDoItScript.enabled = false;
        }
        else
        {
            // With no time left, the strip is moved 10000 units right, the first sprite is
            // restored and the Button component is enabled again.
            RectTransformLight.anchoredPosition = 10000 * Vector2.right;

            ImageButtonDoIt.sprite = SpriteButtonDoIt[0];

            ButtonDoItScript.enabled = true;
        }
    }
}
