/*
 * Shows a tip that lays its own shop button over the real one; clicking it plays a button sound,
 * hides the tip and opens the shop popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static EventTriggerListener;

public class PopupShopTips : Popup
{
    [SerializeField] GameObject ButtonShop;
    [SerializeField] RectTransform RectTransformButtonShop;
    [SerializeField] RectTransform RectTransformRealButtonShop;
    void Start()
    {
        AddClickEvent(ButtonShop, OnClickEvent);
    }

    public void ShowShopTips()
    {
        MoveInScreen();

        var fRatio = (float)System.Math.Round((float)Screen.height / Screen.width, 2);
        Debug.Log(fRatio);

        // Copying world position, not anchored position, keeps the overlay aligned even when the
        // two buttons have different parents.
        RectTransformButtonShop.position = RectTransformRealButtonShop.position;
    }

    void OnClickEvent(GameObject gameObjectClick)
    {
        // Only the tip's shop button leads to the shop.
        if (gameObjectClick.Equals(ButtonShop))
        {
            MusicManager.Instance.PlaySound(SoundName.Buttons);
            MoveOutScreen();
            PopupManager.Instance.ShowPopupShop();
        }
    }
}
