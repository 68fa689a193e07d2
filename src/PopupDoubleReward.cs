/*
 * Reward popup that offers a video ad or, when sharing is switched on and a share picture is set,
 * a share action. Show fills the title, text, video label and icon from a Data object, falling
 * back to the coin sprite when no icon is given. The callback gets true when the ad succeeds or
 * when the app resumes after a share. The close button gives it false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupDoubleReward : HPopup
{
    public const string NAME = "PopupDoubleReward";    
    [SerializeField] private Text _txtTitle;
    [SerializeField] private Image _imgReward;
    [SerializeField] private Text _txtReward;
    /// <summary> 分享按钮 </summary>
    [SerializeField] private Button _btnShare;
    [SerializeField] private Button _btnVideo;
    [SerializeField] private Sprite _spCoin;
    [SerializeField] private Text _txtVideo;
    private Data _data;
    private bool _isShareAction;
    //-------------------------------------
    //-------------------------------------
    public override void Show(object data)
    {
        MoveInScreen();
        _data = data as Data;        
        _txtTitle.text = _data.title;
        _txtReward.text = _data.content;
        if(_data.icon != null) {
            _imgReward.sprite = _data.icon;
        }else{
            _imgReward.sprite = _spCoin;
        }
        _txtVideo.text = _data.txtVideo;
        _btnShare.gameObject.SetActive(Singleton<HSwitchManager>.Instance.isShareEnable && !string.IsNullOrEmpty(_data.sharePicture));
    }
    //--------------------------------------------
    //--------------------------------------------
    #region Event Handler
    public void OnClickBtnVideo()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        // The ad slot comes from the Data passed to Show, and only the success callback is
        // supplied.
        PrironorAdController.GetInstance().CheckAndShowVideoAd(_data.adIndex, () =>
        {
            _ClosePopup(true);
        }, null, 0);
    }

    public void OnClickBtnShare()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        // The flag makes the next resume from pause in OnApplicationPause count as a completed
        // share.
        _isShareAction = true;
        HCanvasShare.Show(HCanvasShare.Type.Common, 0, _data.shareDlogParam, null, null);
    }

    private void OnApplicationPause(bool pause)
    {
        // Only a resume (pause false) after a share closes the popup. The flag is then cleared so
        // later resumes do nothing.
        if (_isShareAction && !pause)
        {
            _ClosePopup(true);
            _isShareAction = false;
        }
    }    

    public void OnClickBtnClose()
    {
        _ClosePopup(false);
    }
    private void _ClosePopup(bool flag){
        MoveOutScreen();
        if(_data != null && _data.callback != null){
            _data.callback(flag);
            // Clearing _data after the callback stops a later close from calling it again.
            _data = null;
        }
    } 
    #endregion

    public class Data
    {
        public Action<bool> callback;
        public int adIndex;
        public string sharePicture;
        public string shareDlogParam;
        public string content;
        public Sprite icon;
        public string txtVideo;
        public string title;
    }
}
