/*
 * Shows the result of the doubled offline reward. ShowBackEarnTips writes the money and heart
 * totals it is given, formatted by ToUnitString, and slides the popup in. The close button plays
 * the click sound and slides it out. The popup only displays the values and grants nothing itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 离线收益双倍提示弹窗继承自Popup </summary>
public class PopupBackEarnDoubleTips : Popup
{
    /// <summary> 得到金额数 </summary>
    [SerializeField] private Text TextGet;

    /// <summary> 关闭 弹窗</summary>
    [SerializeField] private GameObject ButtonClose;

    /// <summary> 获得心数文字 </summary>
    [SerializeField] private Text _txtHeart;

    //---------------------------------------------------
    //---------------------------------------------------
    void Start()
    {
        // Only the close button is wired, and it goes to OnClickEvent.
        AddClickEvent(ButtonClose, OnClickEvent);
    }

    //---------------------------------------------------
    //---------------------------------------------------
    /// <summary>
    /// 显示 离线收益双倍提示页面
    /// </summary>
    public void ShowBackEarnTips(float earn, int heartEarn)
    {
        TextGet.text = SystemTools.ToUnitString(earn);
        _txtHeart.text = SystemTools.ToUnitString(heartEarn);
        MoveInScreen();
    }

    private void OnClickEvent(GameObject gameObjectClick)
    {
        //点击关闭弹窗
        if (gameObjectClick.Equals(ButtonClose))
        {
            //按键声音音效
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
        }
    }

}
