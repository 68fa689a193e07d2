/*
 * Gives the rest of the game one place to open, close and query every popup on the main canvas.
 * Popups assigned in the inspector are gathered into PopupList in Start. HPopups register
 * themselves at run time through RegisterHPopup, which adds each one to both _hPopups and
 * PopupList. Most Show methods just forward to the matching popup, and a few first play a sound or
 * pass a callback. PopupList drives the "is anything open" checks and the page list sent to
 * tracking on app pause, so a popup that is not in it is invisible to those checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : SingletonMono<PopupManager>
{
    [SerializeField] private Canvas _canvas;
    public Canvas canvas
    {
        get
        {
            return this._canvas;
        }
    }

    [SerializeField] private PopupOption PopupOptionScript;
    [SerializeField] private PopupPhotoBook PopupPhotoBookScript;
    [SerializeField] private PopupSharePhoto PopupSharePhotoScript;
    [SerializeField] private PopupShop PopupShopScript;
    [SerializeField] private PopupShopTips PopupShopTipsScript;
    [SerializeField] private PopupAchievement PopupAchievementScript;
    [SerializeField] private PopupUpgradeBox PopupUpgradeBoxScript;
    [SerializeField] private PopupDoubleMoney PopupDoubleMoneyScript;
    [SerializeField] private PopupNewCat PopupNewCatScript;
    [SerializeField] private PopupBackEarn PopupBackEarnScript;
    [SerializeField] private PopupBackEarnDoubleTips PopupBackEarnDoubleTipsScript;
    [SerializeField] private PopupSlotBox PopupSlotBoxScript;
    [SerializeField] private PopupRateUs PopupRateUsScript;
    [SerializeField] private PopupQuitGame PopupQuitGameScript;
    [SerializeField] private PopupLoading PopupLoadingScript;
    [SerializeField] private PopupTips Popup2XMoneyActiveScript;
    [SerializeField] private PopupTips PopupNotEnoughLandScript;
    [SerializeField] private PopupTips PopupNewLandScript;
    [SerializeField] private PopupTips PopupNoMoreMoveScript;
    [SerializeField] private PopupTutorial PopupTutorialScript;
    [SerializeField] private PopupLuckyDraw PopupLuckyDrawScript;
    [SerializeField] private PopupLDShareImage PopupLDShareScript;
    [SerializeField] private PopupOrnamentBook _popupOrnametnBookScript;
    [SerializeField] private PopupOrnamentInfo _popupOrnamentInfoScript;
    [SerializeField] private PopupOrnamentSlotBox _popupOrnamentSlotBoxScript;
    [SerializeField] private PopupAlertTips _popupAlertTipsScript;

    [SerializeField] private PopupBackgroundBox _popupBackgroundBox;

    [SerializeField] private PopupAutoCombine _popupAutoCombine;
    public PopupAutoCombine popupAutoCombine
    {
        get
        {
            return this._popupAutoCombine;
        }
    }

    public PopupQuitGame popupQuitGame
    {
        get
        {
            return this.PopupQuitGameScript;
        }
    }

    /// <summary>
    /// Holds every popup the shown-state queries look at: the inspector popups added in Start plus
    /// each registered HPopup. Inspector slots left unassigned are still added as null entries, and
    /// HasOtherPageShow and OnApplicationPause skip them.
    /// </summary>
    List<Popup> PopupList = new List<Popup>();

    /// <summary>
    /// Popups looked up by their popupName string. Find returns the first match, so a duplicate
    /// name hides any later popup with the same name.
    /// </summary>
    private List<HPopup> _hPopups = new List<HPopup>();

    /// <summary>
    /// The list is filled here in Start. Any HPopup registered before Start runs stays ahead of the
    /// fixed popups in PopupList.
    /// </summary>
    void Start()
    {
        PopupList.Add(PopupOptionScript);
        PopupList.Add(PopupPhotoBookScript);
        PopupList.Add(PopupSharePhotoScript);
        PopupList.Add(PopupShopScript);
        PopupList.Add(PopupShopTipsScript);
        PopupList.Add(PopupAchievementScript);
        PopupList.Add(PopupUpgradeBoxScript);
        PopupList.Add(PopupDoubleMoneyScript);
        PopupList.Add(PopupNewCatScript);
        PopupList.Add(PopupBackEarnScript);
        PopupList.Add(PopupBackEarnDoubleTipsScript);
        PopupList.Add(PopupSlotBoxScript);
        PopupList.Add(PopupRateUsScript);
        PopupList.Add(PopupQuitGameScript);
        PopupList.Add(PopupLoadingScript);
        PopupList.Add(Popup2XMoneyActiveScript);
        PopupList.Add(PopupNotEnoughLandScript);
        PopupList.Add(PopupNewLandScript);
        PopupList.Add(PopupNoMoreMoveScript);
        PopupList.Add(PopupTutorialScript);
        PopupList.Add(PopupLuckyDrawScript);
        PopupList.Add(PopupLDShareScript);
        PopupList.Add(_popupOrnametnBookScript);
        PopupList.Add(_popupOrnamentInfoScript);
        PopupList.Add(_popupOrnamentSlotBoxScript);
        PopupList.Add(_popupAlertTipsScript);
        PopupList.Add(_popupBackgroundBox);
        PopupList.Add(_popupAutoCombine);
    }


    /// <summary>
    /// Closes each fixed popup and then each registered HPopup. The loading and tutorial popups are
    /// not in this sequence, so a loading overlay or a tutorial step stays as it is.
    /// </summary>
    public void CloseAllPage()
    {
        PopupOptionScript.ClosePage();
        PopupPhotoBookScript.ClosePage();
        PopupSharePhotoScript.ClosePage();
        PopupShopScript.ClosePage();
        PopupShopTipsScript.ClosePage();
        PopupAchievementScript.ClosePage();
        PopupUpgradeBoxScript.ClosePage();
        PopupDoubleMoneyScript.ClosePage();
        PopupNewCatScript.ClosePage();
        PopupBackEarnScript.ClosePage();
        PopupBackEarnDoubleTipsScript.ClosePage();
        PopupSlotBoxScript.ClosePage();
        PopupRateUsScript.ClosePage();
        PopupQuitGameScript.ClosePage();
        Popup2XMoneyActiveScript.ClosePage();
        PopupNotEnoughLandScript.ClosePage();
        PopupNewLandScript.ClosePage();
        PopupNoMoreMoveScript.ClosePage();
        PopupLuckyDrawScript.ClosePage();
        PopupLDShareScript.ClosePage();
        _popupOrnametnBookScript.ClosePage();
        _popupOrnamentInfoScript.ClosePage();
        _popupOrnamentSlotBoxScript.ClosePage();
        _popupAlertTipsScript.ClosePage();
        _popupBackgroundBox.ClosePage();
        _popupAutoCombine.ClosePage();

        for (int a = 0; a < _hPopups.Count; a++)
        {
            _hPopups[a].ClosePage();
        }
    }


    /// <summary>
    /// With no popup to exclude, this returns true as soon as any tracked popup is shown.
    /// </summary>
    public bool HasOtherPageShow()
    {
        return HasOtherPageShow(null);
    }


    /// <summary>
    /// Walks PopupList and returns true on the first shown popup other than the one passed, so a
    /// popup can ask whether anything besides itself is open. For example, if only the shop is
    /// shown, HasOtherPageShow(shop) is false and HasOtherPageShow() is true.
    /// </summary>
    public bool HasOtherPageShow(Popup popup)
    {
        for (var a = 0; a < PopupList.Count; a++)
        {
            // Skips inspector slots that were left empty.
            if (PopupList[a] != null)
            {
                if (PopupList[a].IsShow && PopupList[a] != popup)
                {
                    return true;
                }
            }
        }
        return false;
    }


    public void ShowPopupOption()
    {
        this.PopupOptionScript.ShowSetting();
    }


    public void ShowPopupPhotoBook()
    {
        this.PopupPhotoBookScript.ShowPhotoBook();
    }


    public void ShowPopupShop()
    {
        this.PopupShopScript.ShowShop();
    }


    public void ShowPopupShopTips()
    {
        this.PopupShopTipsScript.ShowShopTips();
    }


    public void ShowPopupAchievement()
    {
        this.PopupAchievementScript.ShowAchievement();
    }


    public void ShowPopupSharePhoto(int id)
    {
        this.PopupSharePhotoScript.ShowSharePhoto(id);
    }


    public void ShowPopupUpgradeBox()
    {
        this.PopupUpgradeBoxScript.ShowUpgradeBox();
    }


    public void ShowPopupDoubleMoney()
    {
        this.PopupDoubleMoneyScript.ShowDoubleMoney();
    }


    /// <summary>
    /// Plays the new-cat sound before the popup's own show logic runs.
    /// </summary>
    public void ShowPopupNewCat(int id)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.NewCat);
        this.PopupNewCatScript.ShowNewCat(id);
    }


    public void ShowPopupBackEarn(float earn, int seconds)
    {
        this.PopupBackEarnScript.ShowBackEarn(earn, seconds);
    }


    public void ShowPopupBackEarnDoubleTips(float earn, int heartEarn)
    {
        this.PopupBackEarnDoubleTipsScript.ShowBackEarnTips(earn, heartEarn);
    }


    public void ShowPopupSlotBox(int boxType, Transform targetCatSit, Transform targetBoxSit, GameObject readyBox)
    {
        this.PopupSlotBoxScript.ShowSlotBox(boxType, targetCatSit, targetBoxSit, readyBox);
    }


    public void ShowPopupRateUs()
    {
        this.PopupRateUsScript.ShowRateUs();
    }

    public void ShowPopupQuitGame()
    {
        this.PopupQuitGameScript.ShowQuitGame();
    }

    /// <summary>
    /// Loading is shown and hidden as a pair with ClosePopupLoading. CloseAllPage does not hide it,
    /// so ClosePopupLoading is the way to take it down.
    /// </summary>
    public void ShowPopupLoading()
    {
        this.PopupLoadingScript.ShowLoading();
    }

    public void ClosePopupLoading()
    {
        this.PopupLoadingScript.HideLoading();
    }


    public void ShowPopup2XMoneyActive()
    {
        this.Popup2XMoneyActiveScript.ShowTips(null);
    }

    public void ShowPopupNotEnoughLand()
    {
        this.PopupNotEnoughLandScript.ShowTips(null);
    }

    /// <summary>
    /// Plays the NewStand and Confetti sounds before showing the tips.
    /// </summary>
    public void ShowPopupNewLand()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.NewStand);
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Confetti);
        this.PopupNewLandScript.ShowTips(null);
    }

    /// <summary>
    /// Unlike the other tip popups, this one receives a callback that calls RemoveLowest5Building
    /// on CatObjectGroup. PopupTips decides when that callback runs.
    /// </summary>
    public void ShowPopupNoMoreMove()
    {
        this.PopupNoMoreMoveScript.ShowTips(() =>
        {
            SingletonMono<CatObjectGroup>.Instance.RemoveLowest5Building();
        });
    }



    /// <summary>
    /// Maps steps 1 to 5 onto the tutorial's five show methods. Any other value does nothing.
    /// </summary>
    public void ShowPopupTutorial(int step)
    {
        switch (step)
        {
            case 1:
                this.PopupTutorialScript.ShowTutorialStep1();
                break;
            case 2:
                this.PopupTutorialScript.ShowTutorialStep2();
                break;
            case 3:
                this.PopupTutorialScript.ShowTutorialStep3();
                break;
            case 4:
                this.PopupTutorialScript.ShowTutorialStep4();
                break;
            case 5:
                this.PopupTutorialScript.ShowTutorialStep5();
                break;
            default:
                break;
        }
    }
    public void ClosePopupTutorialStep4()
    {
        this.PopupTutorialScript.CloseTutorialStep4();
    }


    public void ShowPopupLuckyDraw()
    {
        this.PopupLuckyDrawScript.ShowLuckyDraw();
    }

    public void ShowPopupLDShareImageHome()
    {
        this.PopupLDShareScript.ShowShareImageHome();
    }

    public void ClosePopupLDShareImage()
    {
        this.PopupLDShareScript.ClosePage();
    }

    public void ShowPopupOrnamentInfo(int id)
    {
        _popupOrnamentInfoScript.ShowOrnamentInfo(id);
    }

    public void ShowPopupOrnamentBook()
    {
        _popupOrnametnBookScript.ShowOrnamentBook();
    }

    public void ShowPopupOrnamentSlotBox(GameObject readyBox)
    {
        _popupOrnamentSlotBoxScript.ShowSlotBox(readyBox);
    }

    /// <summary>
    /// Passes the message and callback on unchanged, and PopupAlertTips decides when the callback
    /// runs.
    /// </summary>
    public void ShowPopupAlertTips(string content, Action callback)
    {
        _popupAlertTipsScript.ShowTips(content, callback);
    }

    public void ShowPopupBackgroundBox()
    {
        _popupBackgroundBox.Show();
    }

    public void ShowPopupAutoCombine()
    {
        _popupAutoCombine.Show();
    }


    /// <summary>
    /// Adds the popup to both lists, so it can be found by name and is also counted by
    /// HasOtherPageShow, IsPopupShown, CloseAllPage and the pause report. There is no duplicate
    /// check, so registering the same popup twice lists it twice.
    /// </summary>
    public void RegisterHPopup(HPopup popup)
    {
        _hPopups.Add(popup);
        PopupList.Add(popup);
    }

    /// <summary>
    /// Shows the first HPopup with this name, passing the optional data. An unknown name is
    /// silently ignored.
    /// </summary>
    public void ShowHPopup(string popupName, object data = null)
    {
        HPopup popup = _hPopups.Find(it => it.popupName == popupName);
        if (popup != null)
        {
            popup.Show(data);
        }
    }

    /// <summary>
    /// Uses the same lookup as ShowHPopup, and an unknown name does nothing.
    /// </summary>
    public void HideHPopup(string popupName)
    {
        HPopup popup = _hPopups.Find(it => it.popupName == popupName);
        if (popup != null)
        {
            popup.Hide();
        }
    }

    /// <summary>
    /// Returns false both when the popup is hidden and when no HPopup has that name.
    /// </summary>
    public bool IsHPopupShown(string popupName)
    {
        HPopup popup = _hPopups.Find(it => it.popupName == popupName);
        if (popup != null)
        {
            return popup.IsShow;
        }
        return false;
    }

    /// <summary>
    /// Matches on the GameObject name rather than popupName, across fixed popups and HPopups alike.
    /// Returns false when nothing matches.
    /// </summary>
    public bool IsPopupShown(string name)
    {
        Popup popup = PopupList.Find(it => it.gameObject.name == name);
        if (popup != null)
        {
            return popup.IsShow;
        }
        return false;
    }

    /// <summary>
    /// Builds a comma-separated list of open popups that always starts with "home" and hands it to
    /// TrackUtil along with the pause flag. If the open popups' GameObjects are named PopupShop and
    /// PopupOption, it sends "home,PopupShop,PopupOption" in PopupList order. With nothing open, it
    /// sends just "home".
    /// </summary>
    void OnApplicationPause(bool pause)
	{
        var pages = "home";
        for (var a = 0; a < PopupList.Count; a++) {
            if (PopupList[a] == null) { continue; }
            if (!PopupList[a].IsShow) { continue; }
            // On a Component, name is the name of its GameObject.
            pages = pages + "," + PopupList[a].name;
        }
		TrackUtil.OnApplicationPause(pause, pages);
    }
}
