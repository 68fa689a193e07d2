/*
 * Loading overlay that only slides in on ShowLoading and out on HideLoading through the base
 * Popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupLoading : Popup
{
    public PopupLoading()
    {

    }

    void Start()
    {
    }

    public void ShowLoading()
    {
        MoveInScreen();
    }

    public void HideLoading()
    {
        MoveOutScreen();
    }
}
