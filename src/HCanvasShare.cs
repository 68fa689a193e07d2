/*
 * Renders a hidden share card to an image file and passes the file to the native share sheet.
 * Awake registers one persistent instance and switches its canvas and camera off. Show stores the
 * log and texture arguments on that instance and starts _DoShare. _DoShare enables only the
 * ShareGroup for the requested type, fills in its images, renders the canvas into a RenderTexture
 * and saves a cropped PNG. _WaitScreenShot then waits for that file before sharing it and logging
 * an event. Show depends on Awake having run, because it goes through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HCanvasShare : MonoBehaviour
{
    public enum Type
    {
        Common = 0,
        Summer = 1,
        Cat = 2,
        Travel = 3,
    }

    /// <summary>
    /// One share layout per Type, set in the inspector; each type reads only the fields it uses,
    /// for example Cat reads imgCat and txtContent.
    /// </summary>
    [System.Serializable]
    public class ShareGroup
    {
        public Type type;
        public RawImage imgBG;
        public RawImage imgQRCode;
        public Image imgCat;
        public Text txtContent;
        public GameObject container;
    }

    [SerializeField] private ShareGroup[] _groups;
    [SerializeField] private CanvasScaler _scaler;
    [SerializeField] private Camera _camera;
    [SerializeField] private Canvas _canvas;

    /// <summary>
    /// Set by Awake; Show and both coroutines run on this instance.
    /// </summary>
    private static HCanvasShare _instance;
    /// <summary>
    /// _ext names the Travel background texture, _ext2 names an optional travel sprite, and
    /// _dlogExt is sent with the logged share event.
    /// </summary>
    private string _ext;
    private string _ext2;
    private string _dlogExt = string.Empty;

    private void Awake()
    {
        var size = _scaler.referenceResolution;
        // Compares aspect ratios by cross-multiplying: a screen wider than the reference matches
        // height (1), otherwise width (0). For example, a 1440x1920 screen against a 1080x1920
        // reference gives 1440*1920 > 1920*1080, so height.
        if (Screen.width * size.y > Screen.height * size.x)
        {
            _scaler.matchWidthOrHeight = 1f;
        }
        else
        {
            _scaler.matchWidthOrHeight = 0;
        }
        _canvas.enabled = false;
        _camera.enabled = false;
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void Show(Type type, int catId, string dlogExt, string ext = null, string ext2 = null)
    {
        // The values are kept on the instance because _WaitScreenShot reads _dlogExt several
        // frames later.
        _instance._dlogExt = dlogExt;
        _instance._ext = ext;
        _instance._ext2 = ext2;
        _instance.StartCoroutine(_instance._DoShare(type, catId));
    }

    private IEnumerator _DoShare(Type type, int catId)
    {
        ShareGroup group = null;
        // Shows only groups whose type matches and hides the rest. If several match, the last one
        // gets filled in. The Cat and Travel cases use group, so they need at least one match.
        for (int i = 0; i < _groups.Length; i++)
        {
            if (_groups[i].type == type)
            {
                group = _groups[i];
                _groups[i].container.SetActive(true);
            }
            else
            {
                _groups[i].container.SetActive(false);
            }
        }
        switch (type)
        {
            case Type.Common:
                break;
            case Type.Summer:
                break;
            case Type.Cat:
                group.imgCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(catId);
                // Random.Range with int arguments excludes its upper bound, so this picks one of
                // the keys share_cat_0 to share_cat_11.
                group.txtContent.text = HLocalizationManager.Localize("share_cat_" + UnityEngine.Random.Range(0, 12));
                break;
            case Type.Travel:
                group.imgBG.texture = SingletonMono<AllOtherSprite>.Instance.GetTexture(_ext);
                // A travel sprite named by _ext2 replaces the cat portrait when it is given;
                // otherwise catId picks the cat.
                if (string.IsNullOrEmpty(_ext2))
                {
                    group.imgCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(catId);
                }
                else
                {
                    group.imgCat.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_ext2);
                }
                break;
            default:
                break;
        }

        // An optional QR image is read from persistent storage; if the file is missing or fails to
        // load, the group keeps the texture it already has.
        string qrCodePath = Application.persistentDataPath + "/ShareQRCode.png";
        if (System.IO.File.Exists(qrCodePath))
        {
            WWW www = new WWW("file:///" + qrCodePath);
            yield return www;
            // Each read of www.texture makes a new texture, so it is read once.
            Texture2D qrCode = string.IsNullOrEmpty(www.error) ? www.texture : null;
            if (qrCode != null)
            {
                group.imgQRCode.texture = qrCode;
            }
            www.Dispose();
        }

        yield return null;

        var size = _scaler.referenceResolution;

        // The camera draws the now-enabled canvas into a screen-sized texture, which is then made
        // active so ReadPixels reads from it instead of the screen.
        var rt = new RenderTexture(Screen.width, Screen.height, 0);
        _camera.targetTexture = rt;
        _canvas.enabled = true;
        _camera.enabled = true;
        yield return null;
        _camera.Render();
        RenderTexture.active = rt;

        //加上截取自适应
        Texture2D screenShot;

        // Crops the centre to the reference aspect; Travel instead crops a square whose side is
        // the shorter screen edge, so its branch goes by which edge is shorter.
        if (type == Type.Travel ? Screen.width > Screen.height : Screen.width * size.y > Screen.height * size.x)
        {
            // For a screen wider than the reference, the crop keeps the full height and takes a
            // centred width: a 1080x1920 reference on a 1440x1920 screen gives a width of 1080
            // starting at x = 180. Travel takes a height-by-height square instead.
            float tmpScreenWidth = size.x * Screen.height / size.y;
            if (type == Type.Travel)
            {
                tmpScreenWidth = Screen.height;
            }
            screenShot = new Texture2D((int)tmpScreenWidth, Screen.height,
                TextureFormat.RGB24, false);

            screenShot.ReadPixels(new Rect(0.5f * (Screen.width - tmpScreenWidth), 0, tmpScreenWidth, Screen.height), 0, 0);
        }
        else
        {
            // Otherwise the crop keeps the full width and takes a centred height: a 1080x1920
            // reference on a 1080x2400 screen gives a height of 1920 starting at y = 240. Travel
            // takes a width-by-width square.
            float tmpScreenHeight = size.y * Screen.width / size.x;
            if (type == Type.Travel)
            {
                tmpScreenHeight = Screen.width;
            }
            screenShot = new Texture2D(Screen.width, (int)tmpScreenHeight,
                TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0.5f * (Screen.height - tmpScreenHeight), Screen.width, tmpScreenHeight), 0, 0);
        }

        // Apply uploads the pixels that were read. Afterwards the camera, canvas and render target
        // are switched back and the RenderTexture is freed, so the card stays hidden.
        screenShot.Apply();
        yield return null;
        _camera.enabled = false;
        _canvas.enabled = false;
        _camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        string path = Application.persistentDataPath + "/ScreenShot.png";
        // Removes the earlier screenshot at this fixed path before the new PNG is written there.
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
        yield return null;

        System.IO.File.WriteAllBytes(path, screenShot.EncodeToPNG());
        Destroy(screenShot);
        yield return null;
        StartCoroutine(_WaitScreenShot(type, path));
    }

    /// <summary>
    /// Polls for the file for up to about five seconds of summed frame time. If the file exists, it
    /// shares it and logs a share_group event with _dlogExt; if it never appears, nothing else
    /// happens.
    /// </summary>
    private IEnumerator _WaitScreenShot(Type type, string path)
    {
        float timer = 0f;
        while (!System.IO.File.Exists(path))
        {
            yield return new WaitForSeconds(Time.deltaTime);
            timer += Time.deltaTime;
            if (timer >= 5f)
            {
                break;
            }
            yield return null;
        }

        timer = 0f;

        if (System.IO.File.Exists(path))
        {
            NativeShare.Share(path, string.Empty, string.Empty, true, "catcondonativeshare.test");
            TrackUtil.CustomEvent("share_group", _dlogExt, string.Empty, string.Empty);
        }
    }
}
