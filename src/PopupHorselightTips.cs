/*
 * Scrolling marquee for tip messages. ShowTips queues text through PopupManager into _contents,
 * and the first message starts the popup. Update moves the text left every frame at _speed. Once
 * the text has fully left the screen, _Next loads the next queued message, or slides the popup out
 * when the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupHorselightTips : HPopup
{
    public const string NAME = "PopupHorselightTips";
    [SerializeField] private RectTransform _transContainer;
    [SerializeField] private RectTransform _transContent;
    [SerializeField] private Text _txtContent;
    
    //--------------------------------------------------   
    //--------------------------------------------------
    private Vector3 _v;
    [SerializeField] private float _speed = 200;
    private List<string> _contents = new List<string>();
    private Vector3 _vOffset = Vector3.zero;
    //--------------------------------------------------   
    //--------------------------------------------------
    private void Start()
    {
        // Height over width is rounded to two decimals, and screens with a ratio of 2.16 or more
        // shift the bar down 100 more units.
        float r = (float)System.Math.Round((float)Screen.height / Screen.width, 2);
        if (r >= 2.16f)
        {
            //1080 : 2340 = 2.16
            //1170 : 2532 = 2.16
            _vOffset = Vector3.down * 100;
        }
    }
    /// <summary> 展示提示内容 </summary>
    public static void ShowTips(string content)
    {
        SingletonMono<PopupManager>.Instance.ShowHPopup(NAME, content);
    }	

    /// <summary> 开启弹窗 </summary>
    /// <param name="data"></param>
    public override void Show(object data)
    {
        _contents.Add(data as string);
        // While the popup is already showing, new text just waits in the queue until the current
        // message scrolls off.
        if(!IsShow){
            _Next();
            _OnlyMoveInScreen();
        }
    }

    private void _Next(){
        if(_contents.Count > 0) {
            _txtContent.text = _contents[0];
            _v = _transContent.localPosition;
            // Starts the text half its width beyond the right edge. A 1080-wide screen and
            // 400-wide text give x = 740, and at speed 200 the text reaches -740 after 7.4
            // seconds.
            _v.x = (Screen.width + _txtContent.preferredWidth) / 2;
            _transContent.localPosition = _v;
            _contents.RemoveAt(0);
        }else{
            MoveOutScreen();
        }
    }

    private void Update()
    {
        // The bar's height depends on the scene mode and is reapplied every frame, so a mode
        // change moves it at once.
        if (SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Apartment)
        {
            _transContainer.localPosition = Vector3.down * 200 + _vOffset;
        }
        else
        {
            _transContainer.localPosition = Vector3.down * 430 + _vOffset;
        }
        _v = _transContent.localPosition;
        _v.x -= Time.deltaTime * _speed;
        _transContent.localPosition = _v;
        if(_v.x < -(Screen.width + _txtContent.preferredWidth) / 2) {
            _Next();
        }
    }
}
