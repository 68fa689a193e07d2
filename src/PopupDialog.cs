/*
 * Generic confirm dialog shown through Show(object), which expects a PopupDialog.Data. That object
 * carries the content text, the OK label, an optional count label and icon, and a callback. OK and
 * close both play the click sound and slide the popup out, then report true or false to the
 * callback when one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupDialog : HPopup
{
    public const string NAME = "PopupDialog";    
    /// <summary> 内容 </summary>
    [SerializeField] private Text _txtContent;
    /// <summary> 计数 </summary>
    [SerializeField] private Text _txtCount;
    /// <summary> OK按钮的标签 </summary>
    [SerializeField] private Text _txtOK;
    [SerializeField] private Image _imgIcon;
    private Data _data;
    //--------------------------------------------
    //--------------------------------------------
    #region Event Handler

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
        if(_data != null && _data.callback != null) {
            _data.callback(false);
        }
    }

    public void OnClickBtnOK()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
        if(_data != null && _data.callback != null) {
            _data.callback(true);
        }
    }

    #endregion
    //--------------------------------------------
    //--------------------------------------------
    public override void Show(object data)
    {
        _data = data as Data;
        MoveInScreen();
        _txtContent.text = _data.content;
        _txtCount.text = _data.labelCount;
        _txtOK.text = _data.labelOK;
        _imgIcon.sprite = _data.icon;
        // SetNativeSize resizes the image to the sprite's own pixel size.
        _imgIcon.SetNativeSize();

        // The count text is hidden when labelCount is null or empty, and the icon is hidden when
        // no sprite is given, so the dialog shows only what Data provides.
        _txtCount.enabled = !string.IsNullOrEmpty(_data.labelCount);
        _imgIcon.enabled = _data.icon != null;
    }
    public class Data
    {
        public Action<bool> callback;
        public string content;
        public string labelCount;
        public string labelOK;
        public Sprite icon;
    }
}
