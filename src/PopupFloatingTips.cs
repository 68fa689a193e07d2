/*
 * Short toast. ShowTips routes text through PopupManager to Show, which sets both text fields and
 * restarts the fading coroutine, so a new tip resets the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFloatingTips : HPopup
{
    public const string NAME = "PopupFloatingTips";
    [SerializeField] private CanvasGroup _container;
    [SerializeField] private Text _txtContentFitter;
    [SerializeField] private Text _txtContent;

    //--------------------------------------------------   
    //--------------------------------------------------
    public static void ShowTips(string content)
    {
        SingletonMono<PopupManager>.Instance.ShowHPopup(NAME, content);
    }	

    public override void Show(object data)
    {
        _txtContentFitter.text = data as string;
        _txtContent.text = data as string;
        // Stopping by name works here because the coroutine was also started by its name string.
        StopCoroutine("_DoFloating");
        StartCoroutine("_DoFloating");
    }

    /// <summary>
    /// Holds full opacity for 1 second, then fades linearly over 2 seconds, with alpha at 0.5 one
    /// second into the fade. Alpha is then forced to 0 and the popup slides out.
    /// </summary>
    private System.Collections.IEnumerator _DoFloating(){
        _OnlyMoveInScreen();
        _container.alpha = 1;
        yield return new WaitForSeconds(1);
        var time = 0f;
        while(time < 2) {
            yield return null;
            _container.alpha = Mathf.Lerp(1, 0, time / 2);
            time += Time.deltaTime;
        }
        _container.alpha = 0;
        MoveOutScreen();
    }
}
