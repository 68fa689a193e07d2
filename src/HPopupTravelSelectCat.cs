/*
 * Lets the player choose one of the checked-in cats to send on the given travel. Show picks the
 * cat with the highest catId first. The item list is grown or shrunk to match the checked-in cats
 * each time the content is updated. Clicking an item selects that cat and redraws. Travel starts
 * the trip, opens PopupTravel, and closes this popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPopupTravelSelectCat : HPopup
{
    public const string NAME = "PopupTravelSelectCat";

    [SerializeField] private RectTransform[] _transContainers;
    /// <summary>
    /// Number of items that fit in each container before the next one is used.
    /// </summary>
    [SerializeField] private int _countInEachContainer = 3;
    [SerializeField] private GameObject _prefabTravelSelectCatItem;
    [SerializeField] private Button _btnTravel;
    [SerializeField] private Image _imgName;
    [SerializeField] private Image _imgPhoto;
    [SerializeField] private Text _txtProgress;
    [SerializeField] private Slider _slider;

    private List<HTravelSelectCatItem> _list = new List<HTravelSelectCatItem>();
    private HTravelData _data;
    /// <summary>
    /// Zero or less means no cat is selected, and Travel then shows a tip instead of starting.
    /// </summary>
    private int _selectedCatId;

    public override void Show(object data)
    {
        _data = data as HTravelData;
        _selectedCatId = 0;
        var checkedInCats = Singleton<HApartmentManager>.Instance.GetCheckedInFurnitureStates();
        // Starts with the highest catId among the checked-in cats, e.g. cats 4, 9, 2 give 9.
        for (int i = 0; i < checkedInCats.Count; ++i)
        {
            if (checkedInCats[i].catId > _selectedCatId)
            {
                _selectedCatId = checkedInCats[i].catId;
            }
        }
        MoveInScreen();
        _UpdateContent();
        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_Tour))
        {
            PopupSpecialTutorial.Instance.ShowHand(_btnTravel.gameObject, new Vector3(50, -70, 0), null, false);
        }
    }

    private void _UpdateContent()
    {
        var progress = Singleton<HTravelManager>.Instance.GetCompleteTravelStoryCount(_data.id);
        var maxProgress = Singleton<HTravelManager>.Instance.GetTravelStory(_data.id).Count;
        _txtProgress.text = HLocalizationManager.Localize("travel_main_progress", progress, maxProgress);
        _slider.value = (float)progress / maxProgress;
        _imgPhoto.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_data.photo);
        _imgName.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_data.imgName);
        _imgName.SetNativeSize();
        var checkedInCats = Singleton<HApartmentManager>.Instance.GetCheckedInFurnitureStates();
        // Keeps the list the same length as the checked-in cats by destroying the items past the
        // end, or by creating the missing ones.
        if (_list.Count > checkedInCats.Count)
        {
            for (int i = _list.Count - 1; i >= checkedInCats.Count; --i)
            {
                Destroy(_list[i].gameObject);
                _list.RemoveAt(i);
            }
        }
        else
        {
            for (int i = _list.Count; i < checkedInCats.Count; ++i)
            {
                // Item i goes into container i / _countInEachContainer. With 3 per container,
                // items 0 to 2 go in container 0 and item 4 in container 1.
                var item = Instantiate(_prefabTravelSelectCatItem, _transContainers[i / _countInEachContainer]);
                var catItem = item.GetComponent<HTravelSelectCatItem>();
                // The click handler is added only when the item is created, so a reused item keeps
                // a single handler.
                EventTriggerListener.Get(item).onClick += _OnClickItem;
                _list.Add(catItem);
            }
        }

        // If the selection is still empty, the first cat is chosen when any cats exist.
        if (_selectedCatId <= 0 && checkedInCats.Count > 0)
        {
            _selectedCatId = checkedInCats[0].catId;
        }
        for (int i = 0; i < checkedInCats.Count; ++i)
        {
            _list[i].UpdateContent(checkedInCats[i].catId, checkedInCats[i].catId == _selectedCatId);
        }
    }

    /// <summary>
    /// Redraws the whole list so that only the clicked cat is marked as selected.
    /// </summary>
    private void _OnClickItem(GameObject go)
    {
        var item = go.GetComponent<HTravelSelectCatItem>();
        if (item != null)
        {
            _selectedCatId = item.catId;
            _UpdateContent();
        }
    }

    public void OnClickBtnTravel()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        if (_selectedCatId > 0)
        {
            Singleton<HTravelManager>.Instance.TriggerTravel(_data.id, _selectedCatId);
            // Opens the travel popup by name after the manager has recorded the trip, so that its
            // Show reads the new state.
            SingletonMono<PopupManager>.Instance.ShowHPopup("PopupTravel", null);
            MoveOutScreen();
            TrackUtil.CustomEvent("cats_travel_" + _data.id, _selectedCatId.ToString(), string.Empty, string.Empty);
        }
        else
        {
            PopupFloatingTips.ShowTips(HLocalizationManager.Localize("travel_not_select_cat"));
        }
        // The tutorial step ends on any press of Travel during Apartment_Tour, even when no cat
        // was selected.
        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_Tour))
        {
            Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.None);
            PopupSpecialTutorial.Instance.Close();
        }
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
    }
}
