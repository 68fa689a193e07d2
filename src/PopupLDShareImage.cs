/*
 * Builds share images for the home screen, the album and a cat unlock. Each show method hides the
 * image shown last and activates the phone or tablet variant chosen once in Awake. Album and
 * unlock also fill in the cat sprite, the cat's name for the active scene's build index and a
 * random caption. The popup then slides in. _currentImage records the variant shown last, so the
 * next show hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupLDShareImage : Popup
{
    public Image HomeImage;
    public Image HomeImage_I;
    public Image AblumImage;
    public Image AblumCat;
    public Text AblumName;
    public Text AblumShareText;
    public Image AblumImage_I;
    public Image AblumCat_I;
    public Text AblumName_I;
    public Text AblumShareText_I;
    public Image UnlockImage;
    public Image UnlockCat;
    public Text UnlockName;
    public Text UnlockShareText;
    public Image UnlockImage_I;
    public Image UnlockCat_I;
    public Text UnlockName_I;
    public Text UnlockShareText_I;

    private Image _currentImage;
    private bool isIpad;
    /// <summary>
    /// Pool of twelve share captions; the album and unlock layouts pick one uniformly.
    /// </summary>
    private static string[] shareTextStr = new string[]
    {
        "一起来撸猫吧","这些毛茸茸的小家伙，简直萌化了我的心","来这里邂逅你的猫","做我的铲屎官，享受每分每秒~",
        "我可以做你的猫咪吗？","就差你的爪印啦，快来在线云撸猫！","当猫咪填满公寓，会产生什么样的萌反应呢？","喵呜~我就是来卖萌的",
        "不吸猫的人生还有什么意义！","喂，别看了，就是你，还不快来给本喵铲屎。","还有更多种类的小祖宗们任你吸。","制霸吸猫圈不是梦。"
    };

    private void Awake()
    {
        // Screen diagonal in inches, computed from pixels over Screen.dpi. A 2048 by 1536 screen
        // at 264 dpi gives 2560 / 264, about 9.7, which selects the tablet layout. A dpi of 0
        // makes the float division infinite, which also selects it.
        var inches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        if (inches >= 7.0)
        {
            isIpad = true;
        }
        else
        {
            isIpad = false;
        }
    }

    /// <summary>
    /// Hides only the variant recorded last; before the first show there is nothing to hide.
    /// </summary>
    void HideCurrentImage()
    {
        if (_currentImage != null)
        {
            _currentImage.gameObject.SetActive(false);
        }
    }

    public void ShowShareImageHome()
    {
        HideCurrentImage();
        if (!isIpad)
        {
            HomeImage.gameObject.SetActive(true);
            _currentImage = HomeImage;
        }
        else
        {
            HomeImage_I.gameObject.SetActive(true);
            _currentImage = HomeImage_I;
        }
        MoveInScreen();
    }

    public void ShowShareImageAlbum(int id)
    {
        HideCurrentImage();
        if (!isIpad)
        {
            AblumImage.gameObject.SetActive(true);
            _currentImage = AblumImage;
            AblumCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(id);
            // The name lookup takes the build index of the active scene along with the cat id.
            AblumName.text = Singleton<CatManager>.Instance.Name(id, SceneManager.GetActiveScene().buildIndex);
            // Range with int bounds excludes the upper one, so the index runs from 0 to Length -
            // 1.
            var random = UnityEngine.Random.Range(0, shareTextStr.Length);
            AblumShareText.text = shareTextStr[random];
        }
        else
        {
            AblumImage_I.gameObject.SetActive(true);
            _currentImage = AblumImage_I;
            AblumCat_I.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(id);
            AblumName_I.text = Singleton<CatManager>.Instance.Name(id, SceneManager.GetActiveScene().buildIndex);
            var random = UnityEngine.Random.Range(0, shareTextStr.Length);
            AblumShareText_I.text = shareTextStr[random];
        }
        MoveInScreen();
    }

    public void ShowShareImageUnlock(int id)
    {
        HideCurrentImage();
        if (!isIpad)
        {
            UnlockImage.gameObject.SetActive(true);
            _currentImage = UnlockImage;
            UnlockCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(id);
            UnlockName.text = Singleton<CatManager>.Instance.Name(id, SceneManager.GetActiveScene().buildIndex);
            var random = UnityEngine.Random.Range(0, shareTextStr.Length);
            UnlockShareText.text = shareTextStr[random];
        }
        else
        {
            UnlockImage_I.gameObject.SetActive(true);
            _currentImage = UnlockImage_I;
            UnlockCat_I.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(id);
            UnlockName_I.text = Singleton<CatManager>.Instance.Name(id, SceneManager.GetActiveScene().buildIndex);
            var random = UnityEngine.Random.Range(0, shareTextStr.Length);
            UnlockShareText_I.text = shareTextStr[random];
        }
        MoveInScreen();
    }
}
