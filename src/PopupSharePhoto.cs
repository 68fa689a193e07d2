/*
 * Shows one cat's photo and name with share and close buttons. The id is clamped to 1 to max level
 * before use, and the share button appears only while sharing is switched on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupSharePhoto : Popup
{
    [SerializeField] private Image ImageCatIcon;

    [SerializeField] private Text TextName;

    [SerializeField] private GameObject ButtonShare;

    [SerializeField] private GameObject ButtonClose;

    //share
    [SerializeField] private PopupLDShareImage _PopupShareImageScript;

    private int ID;

    void Start()
    {
        AddClickEvent(ButtonShare, OnClickEvent);
        AddClickEvent(ButtonClose, OnClickEvent);
    }

    public void ShowSharePhoto(int id)
    {
        ID = id;

        // Clamping keeps the sprite and name lookups in range, so an id of 0 shows cat 1.
        if (ID < 1)
        {
            ID = 1;
        }

        if (ID > SingletonMono<GameInfo>.Instance.GetGameMaxLevel())
        {
            ID = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
        }

        ImageCatIcon.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(ID);

        TextName.text = CatManager.Instance.Name(ID, SceneManager.GetActiveScene().buildIndex);

        MoveInScreen();

        ButtonShare.SetActive(HSwitchManager.Instance.isShareEnable);
    }

    void OnClickEvent(GameObject gameObjectClick)
    {
        if (gameObjectClick.Equals(ButtonShare))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            // Shares the clamped ID, so the shared cat matches the one on screen.
            HCanvasShare.Show(HCanvasShare.Type.Cat, ID, "7", null, null);
        }
        else if (gameObjectClick.Equals(ButtonClose))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
        }
    }
}
