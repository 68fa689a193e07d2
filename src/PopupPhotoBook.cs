/*
 * A photo book that pages through cat levels ten at a time. Page p shows levels p*10+1 to p*10+10
 * on its photo elements, and unused slots are hidden on the last page. Next and back move between
 * page 0 and the last page and hide themselves at the ends. Closing goes through _ClosePanel,
 * which also dismisses the special-tutorial hand while the Book step runs. From here the player
 * can also jump to the achievements or the ornament book.
 */
using System;
using System.Collections.Generic;
using DevelopConfig;
using UnityEngine;
using UnityEngine.UI;

public class PopupPhotoBook : Popup
{
    [SerializeField] GameObject ButtonNext;
    [SerializeField] GameObject ButtonBack;
    [SerializeField] GameObject CloseButton;
    [SerializeField] GameObject AchievementButton;

    [SerializeField] private List<PhotoElement> PhotoElementList = new List<PhotoElement>();

    /// <summary>
    /// Zero-based page index. It stays between 0 and (max level - 1) / 10 because both buttons
    /// check the bounds before changing it.
    /// </summary>
    private int NowPage;

    [SerializeField] GameObject _btnOrnamentTag;


    void Start()
    {
        AddClickEvent(ButtonNext, OnClickEvent);
        AddClickEvent(ButtonBack, OnClickEvent);
        AddClickEvent(CloseButton, OnClickEvent);
        AddClickEvent(AchievementButton, OnClickEvent);

        EventTriggerListener.Get(_btnOrnamentTag).onClick += _OnClickBtnOrnamentTag;
    }

    /// <summary>
    /// Closes this book first, so only the ornament book is left open.
    /// </summary>
    void _OnClickBtnOrnamentTag(GameObject go)
    {
        _ClosePanel();
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        SingletonMono<PopupManager>.Instance.ShowPopupOrnamentBook();
    }


    public void ShowPhotoBook()
    {
        MoveInScreen();
        // Each opening starts again at the first page.
        NowPage = 0;
        if (NowPage == 0)
        {
            ButtonBack.SetActive(false);
            ButtonNext.SetActive(true);
        }
        SetPageData();

        // During the Book tutorial step, a hand points at the ornament tab, placed 70 units below
        // it.
        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Book))
        {
            PopupSpecialTutorial.Instance.ShowHand(_btnOrnamentTag, new Vector3(0f, -70f, 0f), null, false);
        }
    }


    void OnClickEvent(GameObject gameObjectClick)
    {
        if (gameObjectClick.Equals(ButtonNext))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            // The last page index is (max level - 1) / 10. With 35 levels pages 0..3 exist and
            // page 3 holds 31..35; with 30 levels page 2 holds 21..30.
            if (NowPage >= (SingletonMono<GameInfo>.Instance.GetGameMaxLevel() - 1) / 10)
            {
                return;
            }
            NowPage++;
            if (!ButtonBack.activeSelf)
            {
                ButtonBack.SetActive(true);
            }
            // Hides next once the new page is the last one. For example, with 35 levels, moving
            // from page 2 to page 3 hides it.
            if (NowPage >= (SingletonMono<GameInfo>.Instance.GetGameMaxLevel() - 1) / 10)
            {
                ButtonNext.SetActive(false);
            }
            SetPageData();
        }
        else if (gameObjectClick.Equals(ButtonBack))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            if (NowPage <= 0)
            {
                return;
            }
            NowPage--;
            if (!ButtonNext.activeSelf)
            {
                ButtonNext.SetActive(true);
            }
            // Hides back on reaching page 0.
            if (NowPage <= 0)
            {
                ButtonBack.SetActive(false);
            }
            SetPageData();
        }
        else if (gameObjectClick.Equals(CloseButton))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            _ClosePanel();
        }
        else if (gameObjectClick.Equals(AchievementButton))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            _ClosePanel();
            SingletonMono<PopupManager>.Instance.ShowPopupAchievement();
        }
    }

    void SetPageData()
    {
        for (int Index = 0; Index < PhotoElementList.Count; Index++)
        {
            // Slot Index on page NowPage shows level NowPage*10+Index+1, so page 2, slot 0 shows
            // level 21.
            PhotoElementList[Index].SetElementData(NowPage * 10 + Index + 1);
        }
        // The last page holds 1 to 10 levels: with 35 levels slots 5..9 are hidden there, with 40
        // none.
        int remainder = (SingletonMono<GameInfo>.Instance.GetGameMaxLevel() - 1) % 10 + 1;
        // remainder runs from 1 to 10, and at 10 the last page is full, so the else branch
        // applies.
        if (remainder < 10 && NowPage == (SingletonMono<GameInfo>.Instance.GetGameMaxLevel() - 1) / 10)
        {
            for (int Index = remainder; Index < 10; Index++)
            {
                PhotoElementList[Index].gameObject.SetActive(false);
            }
        }
        else
        {
            // Any other page turns all ten slots back on, undoing the hiding done on the last
            // page. Both loops index 0 to 9 directly, so the list must hold at least ten elements.
            for (int Index = 0; Index < 10; Index++)
            {
                PhotoElementList[Index].gameObject.SetActive(true);
            }
        }
    }

    void _ClosePanel()
    {
        MoveOutScreen();
        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Book))
        {
            PopupSpecialTutorial.Instance.Close();
        }
    }
}
