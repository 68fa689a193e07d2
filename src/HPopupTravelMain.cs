/*
 * Lists every travel from HTravelManager, with one reused item per travel. During the
 * Apartment_Tour tutorial a pointing hand is shown on the first item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPopupTravelMain : HPopup
{
    public const string NAME = "PopupTravelMain";

    [SerializeField] private RectTransform _transContainer;
    [SerializeField] private GameObject _prefabTravelMainItem;

    /// <summary>
    /// Items are only added, never removed. Items past travels.Length keep their old content.
    /// </summary>
    private List<HTravelMainItem> _list = new List<HTravelMainItem>();

    public override void Show(object data)
    {
        MoveInScreen();
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        var travels = Singleton<HTravelManager>.Instance.travels;
        // Creates only the items the pool still needs, so reopening the popup reuses the items
        // made before.
        for (int i = _list.Count; i < travels.Length; ++i)
        {
            HTravelMainItem item = Instantiate<GameObject>(_prefabTravelMainItem, _transContainer).GetComponent<HTravelMainItem>();
            _list.Add(item);
        }
        for (int i = 0; i < travels.Length; ++i)
        {
            _list[i].UpdateContent(travels[i]);
        }

        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_Tour))
        {
            // Points at the first item, so at least one travel must exist while the tutorial runs.
            PopupSpecialTutorial.Instance.ShowHand(_list[0].gameObject, new Vector3(50, -70, 0), null, false);
        }
    }

    public override void Hide()
    {
        MoveOutScreen();
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
    }
}
