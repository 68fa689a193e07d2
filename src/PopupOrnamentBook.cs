/*
 * Paged ornament book that lists OrnamentManager's cat IDs five per page through OrnamentElement
 * rows. The next and back buttons appear only when another page exists. Opening the book resets it
 * to the first page and ends the book step of the special tutorial, showing a tip when that step
 * was running. The cat-tag button closes this book and opens the photo book.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupOrnamentBook : Popup
{
    [SerializeField]
    private List<OrnamentElement> _elements;

    [SerializeField]
    private GameObject _btnNext;

    [SerializeField]
    private GameObject _btnBack;

    [SerializeField]
    private GameObject _btnClose;

    [SerializeField]
    private Text _txtTips;

    [SerializeField]
    private GameObject _btnCatTag;

    /// <summary>
    /// Zero-based page number; ShowOrnamentBook resets it.
    /// </summary>
    private int _pageIndex;
    
    private void Start()
    {
        EventTriggerListener.Get(_btnNext).onClick += _OnClickBtnNext;
        EventTriggerListener.Get(_btnBack).onClick += _OnClickBtnBack;
        EventTriggerListener.Get(_btnClose).onClick += _OnClickBtnClose;
        EventTriggerListener.Get(_btnCatTag).onClick += _OnClickBtnCatTag;
    }

    private void _OnClickBtnClose(GameObject go)
    {
        MoveOutScreen();
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
    }

    private void _OnClickBtnBack(GameObject go)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        if (_pageIndex > 0)
        {
            _pageIndex--;
            _UpdateContent();
        }
    }

    private void _OnClickBtnNext(GameObject go)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        // The last page index is (count - 1) / 5, so 12 cats give pages 0 to 2. With no cats, the
        // division truncates -1/5 to 0, so the next button stays hidden.
        if (_pageIndex < (Singleton<OrnamentManager>.Instance.catIds.Count - 1) / 5)
        {
            _pageIndex++;
            _UpdateContent();
        }
    }

    private void _OnClickBtnCatTag(GameObject go)
    {
        MoveOutScreen();
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        SingletonMono<PopupManager>.Instance.ShowPopupPhotoBook();
    }

    public void ShowOrnamentBook()
    {
        MoveInScreen();
        _pageIndex = 0;
        _UpdateContent();

        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Book))
        {
            Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.None);
            _txtTips.gameObject.SetActive(true);
        }
        else
        {
            _txtTips.gameObject.SetActive(false);
        }
    }

    private void _UpdateContent()
    {
        List<int> catIds = Singleton<OrnamentManager>.Instance.catIds;
        for (int i = 0; i < _elements.Count; i++)
        {
            // Uses a fixed five per page, which matches the layout when _elements holds five rows.
            // On page 2 with 12 cats, the rows show the IDs at 10 and 11 with numbers 11 and 12,
            // and the rest are hidden.
            int index = _pageIndex * 5 + i;
            if (index < catIds.Count)
            {
                _elements[i].UpdateContent(catIds[index], index + 1);
                _elements[i].gameObject.SetActive(true);
            }
            else
            {
                _elements[i].gameObject.SetActive(false);
            }
        }
        _btnBack.SetActive(_pageIndex > 0);
        _btnNext.SetActive(_pageIndex < (catIds.Count - 1) / 5);
    }
}
