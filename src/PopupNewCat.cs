/*
 * Shows the card for a newly reached cat: its sprite, its name for the active scene and a title
 * image chosen by the current language. Closing the card can open other popups depending on the
 * id: shop tips at 6, and the rate prompt at 9, 13, 16 and 20 if the player has not rated yet.
 * While the tutorial is unfinished, closing also opens tutorial step 5. The share button appears
 * only when sharing is switched on.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupNewCat : Popup
{
    [SerializeField] private Image ImageCat;

    [SerializeField] private Text TextName;

    [SerializeField] private GameObject ButtonClose;

    //title
    [SerializeField] private Sprite[] SpriteTitle = new Sprite[7];
    [SerializeField] private Image ImageTitle;

    //share
    [SerializeField] private GameObject LDButtonShare;
    [SerializeField] private PopupLDShareImage _PopupShareImageScript;

    /// <summary>
    /// The clamped id from the last show. The click handler reads it again to decide which
    /// follow-up popups to open.
    /// </summary>
    private int ID;

    void Start()
    {
        AddClickEvent(ButtonClose, OnClickEvent);
        AddClickEvent(LDButtonShare, OnClickEvent);
    }

    public void ShowNewCat(int id)
    {
        ID = id;

        // Clamps the id into 1 to max level before it is used for the sprite and name lookups. An
        // id of 0 becomes 1, and 40 with a max of 35 becomes 35.
        if (ID < 1)
        {
            ID = 1;
        }

        if (ID > SingletonMono<GameInfo>.Instance.GetGameMaxLevel())
        {
            ID = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
        }

        ImageCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(ID);

        TextName.text = CatManager.Instance.Name(ID, SceneManager.GetActiveScene().buildIndex);

        // Title sprite indices follow the language codes below. Any code not listed falls back to
        // index 0, the same as EN.
        switch (PlayerPrefsManager.NowLanguage)
        {
            case "EN":
                ImageTitle.sprite = SpriteTitle[0];
                break;
            case "ES":
                ImageTitle.sprite = SpriteTitle[1];
                break;
            //----------中文
            case "ZH_TW":
                ImageTitle.sprite = SpriteTitle[2];
                break;
            case "ZH_CH":
                ImageTitle.sprite = SpriteTitle[3];
                break;
            case "JA":
                ImageTitle.sprite = SpriteTitle[4];
                break;
            case "DE":
                ImageTitle.sprite = SpriteTitle[5];
                break;
            case "FR":
                ImageTitle.sprite = SpriteTitle[6];
                break;
            case "IT":
                ImageTitle.sprite = SpriteTitle[7];
                break;
            default:
                ImageTitle.sprite = SpriteTitle[0];
                break;
        }

        MoveInScreen();

        // Share visibility is set again on every show, so a change to the switch takes effect the
        // next time this popup opens.
        LDButtonShare.SetActive(HSwitchManager.Instance.isShareEnable);
    }

    void OnClickEvent(GameObject gameObjectClick)
    {
        // Follow-up popups are requested before this card moves out, and the tutorial step is
        // requested after it.
        if (gameObjectClick.Equals(ButtonClose))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            if (ID == 6)
            {
                SingletonMono<PopupManager>.Instance.ShowPopupShopTips();
                SingletonMono<PageClick>.Instance.ChangeShopState(true);
            }
            if (ID == 9 || ID == 13 || ID == 16 || ID == 20)
            {
                if (!PlayerPrefsManager.IsRateUs)
                {
                    SingletonMono<PopupManager>.Instance.ShowPopupRateUs();
                }
            }
            MoveOutScreen();
            // Tutorial step 5 opens on close whenever the tutorial is unfinished, whatever the id.
            if (!PlayerPrefsManager.IsFinishTutorial)
            {
                SingletonMono<PopupManager>.Instance.ShowPopupTutorial(5);
            }
        }
        else if (gameObjectClick.Equals(LDButtonShare))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            // Shares the clamped ID, so the shared cat matches the one displayed.
            HCanvasShare.Show(HCanvasShare.Type.Cat, ID, "8", null, null);
        }
    }
}
